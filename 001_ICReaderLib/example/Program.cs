using System;
using System.Collections.Specialized;

namespace Example
{
    /// <summary>
    /// Lists the readers, then reads the card ID from the reader named on the command line (the
    /// first reader when none is named).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var iclib = new ICReaderLib.ICReaderLib();
            var readers = new StringCollection();
            int status = iclib.ReaderList(ref readers);
            Console.WriteLine("ReaderList: " + status);
            foreach (var name in readers)
            {
                Console.WriteLine("  " + name);
            }
            if (args.Length == 0 && readers.Count == 0)
            {
                return 1;
            }

            string reader = args.Length > 0 ? args[0] : readers[0];
            string id = "";
            DateTime time = DateTime.MinValue;
            status = iclib.ReadID(reader, ref id, ref time);
            Console.WriteLine("ReadID(" + reader + "): " + status);
            if (status == 0)
            {
                Console.WriteLine("ID: " + id);
                Console.WriteLine("Time: " + time.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            return status;
        }
    }
}

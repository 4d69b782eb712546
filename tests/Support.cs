/*
 * Provides the shared test plumbing. Repo locates the solution folder and runs external commands.
 * Card drives a virtual card reader through a Python script. DbTest reloads the database schema
 * before every test and offers raw SQL helpers, and both it and Card depend on Repo.Root.
 */
using System;
using System.Diagnostics;
using System.IO;
using MySql.Data.MySqlClient;
using Xunit;

// The tests share one PC/SC service and one database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Repo
    {
        public static readonly string Root = Find(AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// Walks up from the test binary folder until it finds TimeRec.slnx; at the file system
        /// root GetDirectoryName returns null, and Path.Combine then throws.
        /// </summary>
        private static string Find(string dir)
        {
            while (!File.Exists(Path.Combine(dir, "TimeRec.slnx")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        public static int Run(string file, string args, out string output, string envName = null, string envValue = null)
        {
            var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true };
            if (envName != null) info.EnvironmentVariables[envName] = envValue;
            using (var p = Process.Start(info))
            {
                // Standard output is read to the end before waiting, so a child that fills the
                // pipe buffer cannot block both processes.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }
    }

    /// <summary>
    /// Plays a card with the given ID in a virtual reader until disposed (stubs/vcard.py).
    /// </summary>
    public sealed class Card : IDisposable
    {
        public const string Reader0 = "Virtual PCD 00 00";
        public const string Reader1 = "Virtual PCD 00 01";
        private readonly Process process;

        public Card(string id)
        {
            process = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Repo.Root, "stubs", "vcard.py") + "\" " + id) { UseShellExecute = false });
            // The constructor returns only once the reader reports the card with status 0, and
            // Dispose waits for a non-zero status.
            WaitFor(status => status == 0);
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            WaitFor(status => status != 0);
        }

        private static void WaitFor(Func<int, bool> done)
        {
            var lib = new ICReaderLib.ICReaderLib();
            // Polls up to 100 times with 100 ms sleeps, about ten seconds, resetting id and time
            // on each try because ReadID takes them by reference.
            for (int i = 0; i < 100; i++)
            {
                string id = "";
                DateTime dt = DateTime.MinValue;
                if (done(lib.ReadID(Reader0, ref id, ref dt))) return;
                System.Threading.Thread.Sleep(100);
            }
            throw new TimeoutException("the virtual reader did not follow the card");
        }
    }

    /// <summary>
    /// Each test starts from the schema's tables and rows as shipped.
    /// </summary>
    public abstract class DbTest
    {
        /// <summary>
        /// Used only by Scalar; the schema load goes through the mysql client instead.
        /// </summary>
        private const string ConnStr = "server=localhost;user id=dakoku;password=<password>;database=db_imdakoku";

        protected DbTest()
        {
            string schema = Path.Combine(Repo.Root, "003_TimeRec", "db", "db_imdakoku.sql");
            // The shell does the input redirection from the schema file, and a non-zero exit fails
            // the test in its constructor.
            Assert.Equal(0, Repo.Run("sh", "-c \"mysql < '" + schema + "'\"", out _));
        }

        protected static object Scalar(string sql, params object[] values)
        {
            // Each call opens its own connection and binds values by position as @p0, @p1 and so
            // on.
            using (var conn = new MySqlConnection(ConnStr))
            {
                conn.Open();
                var cmd = new MySqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                return cmd.ExecuteScalar();
            }
        }

        protected static long Count(string sql, params object[] values)
        {
            // Convert.ToInt64 accepts whatever numeric type ExecuteScalar gives for COUNT(*).
            return Convert.ToInt64(Scalar(sql, values));
        }

        /// <summary>
        /// Adds a punch at the given time for the employee with that sn, recorded at that time.
        /// </summary>
        protected static void Punch(int user, string time, int type)
        {
            // The given time also serves as create and update date, so @p0 is used three times.
            Scalar("INSERT INTO t_dakoku (dakoku, user, type, del_flag, create_date, update_date) VALUES (@p0, @p1, @p2, 0, @p0, @p0)", time, user, type);
        }
    }
}

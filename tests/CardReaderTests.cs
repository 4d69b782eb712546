/*
 * Runs ICReaderLib against two virtual readers: a Card made in a using block is read on
 * Card.Reader0, and Reader1 stays empty.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using Xunit;

namespace Tests
{
    public class CardReaderTests
    {
        private readonly ICReaderLib.ICReaderLib lib = new ICReaderLib.ICReaderLib();

        [Fact]
        public void ReaderListAppendsBothVirtualReaders()
        {
            var list = new StringCollection { "kept" };
            Assert.Equal(0, lib.ReaderList(ref list));
            // ReaderList appends to the given collection and keeps what it held.
            Assert.Equal(new[] { "kept", Card.Reader0, Card.Reader1 }, new[] { list[0], list[1], list[2] });
            Assert.Equal(3, list.Count);
        }

        [Fact]
        public void ReadIdGivesTheCardIdAndTime()
        {
            using (new Card("04a1b2c3d4e5f6"))
            {
                string id = "";
                DateTime before = DateTime.Now, dt = DateTime.MinValue;
                Assert.Equal(0, lib.ReadID(Card.Reader0, ref id, ref dt));
                // The ID comes back as uppercase hex, and the time falls within the call.
                Assert.Equal("04A1B2C3D4E5F6", id);
                Assert.InRange(dt, before, DateTime.Now);
            }
        }

        [Fact]
        public void ReadIdWithoutCardOrReaderNameLeavesIdAndTime()
        {
            string id = "old";
            DateTime dt = new DateTime(2000, 1, 1);
            // No card gives 3 and a null reader name gives 4, and neither touches id or dt.
            Assert.Equal(3, lib.ReadID(Card.Reader1, ref id, ref dt));
            Assert.Equal(4, lib.ReadID(null, ref id, ref dt));
            Assert.Equal("old", id);
            Assert.Equal(new DateTime(2000, 1, 1), dt);
        }

        /// <summary>
        /// libpcsclite keeps the socket name it read first, so this runs in a process of its own.
        /// </summary>
        [Fact]
        public void WithoutTheServiceReaderListGives2AndReadId5()
        {
            string example = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.exe");
            // With the socket pointed nowhere, ReaderList prints 2 and Example exits with ReadID's
            // status, 5.
            Assert.Equal(5, Repo.Run("mono", "\"" + example + "\" \"" + Card.Reader0 + "\"", out string output, "PCSCLITE_CSOCK_NAME", "/nonexistent/pcscd.comm"));
            Assert.Contains("ReaderList: 2", output);
        }
    }
}

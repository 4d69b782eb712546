// Stand-in for the PCSC and PCSC.Iso7816 packages, which NuGet here does not serve: only the
// members that ICReaderLib calls. It hands the work on to the PC/SC service through pcsc-lite's
// libpcsclite.so.1, where DWORD, SCARDCONTEXT and SCARDHANDLE are C long (pointer-sized).
using System;
using System.Runtime.InteropServices;
using System.Text;
using PCSC.Exceptions;

namespace PCSC
{
    public enum SCardScope { User = 0, Terminal = 1, System = 2 }

    public enum SCardShareMode { Exclusive = 1, Shared = 2, Direct = 3 }

    [Flags]
    public enum SCardProtocol { Unset = 0, T0 = 1, T1 = 2, Raw = 4, Any = T0 | T1 }

    public enum SCardReaderDisposition { Leave = 0, Reset = 1, Unpower = 2, Eject = 3 }

    internal static class NativeMethods
    {
        private const string Lib = "libpcsclite.so.1";

        public const long SCARD_S_SUCCESS = 0;
        public const long SCARD_E_NO_SERVICE = 0x8010001D;
        public const long SCARD_E_NO_READERS_AVAILABLE = 0x8010002E;
        public const long SCARD_W_REMOVED_CARD = 0x80100069;

        [DllImport(Lib)]
        public static extern IntPtr SCardEstablishContext(IntPtr scope, IntPtr reserved1, IntPtr reserved2, out IntPtr context);

        [DllImport(Lib)]
        public static extern IntPtr SCardReleaseContext(IntPtr context);

        [DllImport(Lib)]
        public static extern IntPtr SCardListReaders(IntPtr context, byte[] groups, byte[] readers, ref IntPtr readersLength);

        [DllImport(Lib)]
        public static extern IntPtr SCardConnect(IntPtr context, byte[] reader, IntPtr shareMode, IntPtr preferredProtocols, out IntPtr card, out IntPtr activeProtocol);

        [DllImport(Lib)]
        public static extern IntPtr SCardDisconnect(IntPtr card, IntPtr disposition);

        [DllImport(Lib)]
        public static extern IntPtr SCardBeginTransaction(IntPtr card);

        [DllImport(Lib)]
        public static extern IntPtr SCardEndTransaction(IntPtr card, IntPtr disposition);

        [DllImport(Lib)]
        public static extern IntPtr SCardTransmit(IntPtr card, IntPtr[] sendPci, byte[] sendBuffer, IntPtr sendLength, IntPtr[] receivePci, byte[] receiveBuffer, ref IntPtr receiveLength);

        /// <summary>
        /// Turns a PC/SC return code into the exception the callers catch.
        /// </summary>
        public static void Check(IntPtr rc, string call)
        {
            // Only these two codes get their own exception in this stub, and every other code
            // gives the base PCSCException; the PCSC package throws more specific subclasses for
            // many other codes.
            long code = rc.ToInt64() & 0xFFFFFFFF;
            if (code == SCARD_S_SUCCESS) return;
            string message = call + " failed: 0x" + code.ToString("X8");
            if (code == SCARD_E_NO_SERVICE) throw new NoServiceException(message);
            if (code == SCARD_W_REMOVED_CARD) throw new RemovedCardException(message);
            throw new PCSCException(message);
        }
    }

    public class ContextFactory
    {
        public static ContextFactory Instance { get; } = new ContextFactory();

        public SCardContext Establish(SCardScope scope)
        {
            NativeMethods.Check(NativeMethods.SCardEstablishContext((IntPtr)(int)scope, IntPtr.Zero, IntPtr.Zero, out IntPtr handle), "SCardEstablishContext");
            return new SCardContext(handle);
        }
    }

    public class SCardContext : IDisposable
    {
        private IntPtr handle;

        internal SCardContext(IntPtr handle)
        {
            this.handle = handle;
        }

        /// <summary>
        /// The names of the readers the service knows; an empty array when there are none.
        /// </summary>
        public string[] GetReaders()
        {
            IntPtr length = IntPtr.Zero;
            IntPtr rc = NativeMethods.SCardListReaders(handle, null, null, ref length);
            if ((rc.ToInt64() & 0xFFFFFFFF) == NativeMethods.SCARD_E_NO_READERS_AVAILABLE) return new string[0];
            NativeMethods.Check(rc, "SCardListReaders");
            var buffer = new byte[length.ToInt64()];
            NativeMethods.Check(NativeMethods.SCardListReaders(handle, null, buffer, ref length), "SCardListReaders");
            return Encoding.UTF8.GetString(buffer, 0, (int)length.ToInt64()).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public CardReader ConnectReader(string readerName, SCardShareMode mode, SCardProtocol preferredProtocol)
        {
            if (readerName == null) throw new ArgumentNullException(nameof(readerName));
            byte[] name = Encoding.UTF8.GetBytes(readerName + "\0");
            NativeMethods.Check(NativeMethods.SCardConnect(handle, name, (IntPtr)(int)mode, (IntPtr)(int)preferredProtocol, out IntPtr card, out IntPtr protocol), "SCardConnect");
            return new CardReader(card, (SCardProtocol)protocol.ToInt32());
        }

        public void Dispose()
        {
            if (handle == IntPtr.Zero) return;
            NativeMethods.SCardReleaseContext(handle);
            handle = IntPtr.Zero;
        }
    }

    public class CardReader : IDisposable
    {
        private IntPtr card;

        internal CardReader(IntPtr card, SCardProtocol protocol)
        {
            this.card = card;
            Protocol = protocol;
        }

        public SCardProtocol Protocol { get; }

        /// <summary>
        /// Begins a transaction that ends, with the given disposition, when the result is disposed.
        /// </summary>
        public IDisposable Transaction(SCardReaderDisposition disposition)
        {
            NativeMethods.Check(NativeMethods.SCardBeginTransaction(card), "SCardBeginTransaction");
            return new TransactionEnd(card, disposition);
        }

        /// <summary>
        /// Sends the command and gives the number of bytes received into the buffer.
        /// </summary>
        public int Transmit(SCardPCI sendPci, byte[] sendBuffer, int sendBufferLength, SCardPCI receivePci, byte[] receiveBuffer, int receiveBufferLength)
        {
            IntPtr received = (IntPtr)receiveBufferLength;
            NativeMethods.Check(NativeMethods.SCardTransmit(card, sendPci.ToNative(), sendBuffer, (IntPtr)sendBufferLength, receivePci.ToNative(), receiveBuffer, ref received), "SCardTransmit");
            return received.ToInt32();
        }

        public void Dispose()
        {
            if (card == IntPtr.Zero) return;
            NativeMethods.SCardDisconnect(card, (IntPtr)(int)SCardReaderDisposition.Leave);
            card = IntPtr.Zero;
        }

        private class TransactionEnd : IDisposable
        {
            private readonly IntPtr card;
            private readonly SCardReaderDisposition disposition;
            private bool ended;

            public TransactionEnd(IntPtr card, SCardReaderDisposition disposition)
            {
                this.card = card;
                this.disposition = disposition;
            }

            public void Dispose()
            {
                if (ended) return;
                ended = true;
                NativeMethods.SCardEndTransaction(card, (IntPtr)(int)disposition);
            }
        }
    }

    /// <summary>
    /// A protocol control information header (SCARD_IO_REQUEST): the protocol and the header size.
    /// </summary>
    public class SCardPCI
    {
        public SCardProtocol Protocol { get; }

        public SCardPCI() : this(SCardProtocol.Unset) { }

        private SCardPCI(SCardProtocol protocol)
        {
            Protocol = protocol;
        }

        public static SCardPCI GetPci(SCardProtocol protocol)
        {
            return new SCardPCI(protocol);
        }

        internal IntPtr[] ToNative()
        {
            return new[] { (IntPtr)(int)Protocol, (IntPtr)(2 * IntPtr.Size) };
        }
    }
}

namespace PCSC.Exceptions
{
    public class PCSCException : Exception
    {
        public PCSCException(string message) : base(message) { }
    }

    public class NoServiceException : PCSCException
    {
        public NoServiceException(string message) : base(message) { }
    }

    public class RemovedCardException : PCSCException
    {
        public RemovedCardException(string message) : base(message) { }
    }
}

namespace PCSC.Iso7816
{
    public enum IsoCase { Case2Short = 2 }

    public enum InstructionCode : byte { GetData = 0xCA }

    /// <summary>
    /// A command APDU of case 2 (short): CLA INS P1 P2 Le.
    /// </summary>
    public class CommandApdu
    {
        /// <summary>
        /// This stub ignores the case and the protocol, and ToArray always gives the five bytes CLA
        /// INS P1 P2 Le. The PCSC.Iso7816 CommandApdu uses the case to decide which fields it
        /// encodes.
        /// </summary>
        public CommandApdu(IsoCase isoCase, SCardProtocol protocol)
        {
        }

        public byte CLA { get; set; }
        public InstructionCode Instruction { get; set; }
        public byte P1 { get; set; }
        public byte P2 { get; set; }
        public int Le { get; set; }

        public byte[] ToArray()
        {
            // Le 0 stands for 256, the most a short response can hold.
            return new byte[] { CLA, (byte)Instruction, P1, P2, (byte)Le };
        }
    }

    /// <summary>
    /// A response APDU: its data, then the status words SW1 SW2.
    /// </summary>
    public class ResponseApdu
    {
        private readonly byte[] response;

        public ResponseApdu(byte[] buffer, int length, IsoCase isoCase, SCardProtocol protocol)
        {
            response = new byte[length];
            Array.Copy(buffer, response, length);
        }

        public bool HasData => response.Length > 2;

        public byte[] GetData()
        {
            var data = new byte[Math.Max(response.Length - 2, 0)];
            Array.Copy(response, data, data.Length);
            return data;
        }
    }
}

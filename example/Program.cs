/*
 * Drives the SPortAx interface end to end and prints each step: it checks the arguments,
 * optionally applies a settings string, opens the named port and hooks the receive and
 * transmit-empty events. It then sends TEXT three ways, as a string, as raw bytes and as a
 * variant, and reads each back before the next is sent. It ends by writing once more and purging,
 * then unhooks, closes and disposes. It exits with 2 on bad usage, 1 if Open fails and 0
 * otherwise.
 */
namespace Example
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using SPortLib;
    using Stubs;

    /// <summary>
    /// Does what a caller of the control does: opens a port, listens to its events, writes TEXT in
    /// each of the control's ways and reads it back, then lets go.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // An empty TEXT is refused because the byte write below passes a reference to data[0],
            // which an empty array does not have.
            if (args.Length < 2 || args[1].Length == 0)
            {
                Console.Error.WriteLine("usage: Example.exe PORT TEXT [SETTINGS]");
                return 2;
            }
            // This machine has no COM and no control, so the stand-in takes the control's place.
            SPortAx port = new SPortAxStandIn();
            if (args.Length > 2)
            {
                port.InitString(args[2]);
                Console.WriteLine("InitString: " + args[2]);
            }
            Console.WriteLine("GetPortName(1): " + port.GetPortName(1));
            if (!port.Open(args[0]))
            {
                Console.Error.WriteLine("Open(\"" + args[0] + "\") failed");
                return 1;
            }
            Console.WriteLine("Open: " + args[0]);

            // With SPortAxStandIn, each write on an open port raises OnTxEmpty and then OnRxChar
            // with the number of bytes now waiting.
            _ISPortAxEvents_OnRxCharEventHandler rxChar = waiting => Console.WriteLine("OnRxChar: " + waiting);
            _ISPortAxEvents_OnTxEmptyEventHandler txEmpty = () => Console.WriteLine("OnTxEmpty");
            port.OnRxChar += rxChar;
            port.OnTxEmpty += txEmpty;

            Console.WriteLine("WriteStr: " + port.WriteStr(args[1]));
            Console.WriteLine("ReadStr: " + port.ReadStr());

            byte[] data = Encoding.UTF8.GetBytes(args[1]);
            Console.WriteLine("Write: " + port.Write(ref data[0], data.Length));
            List<byte> received = new List<byte>();
            byte value;
            int count;
            // Read reports a count of 1 while a byte waits and 0 once the line is empty, so this
            // drains it one byte at a time; "hi" takes two passes.
            while (port.Read(out value, out count) == 1)
            {
                received.Add(value);
            }
            Console.WriteLine("Read: " + Encoding.UTF8.GetString(received.ToArray()));

            Console.WriteLine("WriteVariant: " + port.WriteVariant(data));
            // The cast to byte[] matches what SPortAxStandIn returns from ReadVariant.
            Console.WriteLine("ReadVariant: " + Encoding.UTF8.GetString((byte[])port.ReadVariant(data.Length)));

            // This write gives PurgeQueue something to discard, so the ReadStr after it prints
            // empty quotes.
            port.WriteStr(args[1]);
            Console.WriteLine("PurgeQueue: " + port.PurgeQueue());
            Console.WriteLine("waiting after PurgeQueue: \"" + port.ReadStr() + "\"");

            // The handlers come off before Dispose, which disposes the port's event provider.
            port.OnRxChar -= rxChar;
            port.OnTxEmpty -= txEmpty;
            Console.WriteLine("Close: " + port.Close());
            ((IDisposable)port).Dispose();
            Console.WriteLine("released");
            return 0;
        }
    }
}

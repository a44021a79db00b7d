// A stand-in for the sensor server, not the device: it takes Window1's commands (7E xx 7F, one
// connection each) on 127.0.0.1:PORT and streams FILE, in inputData.txt's format, as 6-byte
// packets: the column as two decimal digits, then its 4 hex digits.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SensorServer
{
    public static class Program
    {
        // sample rates in Hz for the commands E0 to E8, as Window1's own table
        private static readonly int[] rates = { 1000, 500, 250, 100, 50, 25, 10, 5, 1 };
        private static readonly object streamLock = new object();
        private static volatile int rate = 1000;
        private static Socket streamSocket;
        private static string[] lines;

        // usage: SensorServer PORT FILE
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            lines = File.ReadAllLines(args[1]);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Sensor server stand-in on 127.0.0.1:" + port + ", streaming " + args[1]);
            while (true)
            {
                Socket client = listener.AcceptSocket();
                new Thread(() => ReadCommands(client)) { IsBackground = true }.Start();
            }
        }

        // reads the connection's command packets until it is closed, or streams on it after 5A
        private static void ReadCommands(Socket client)
        {
            byte[] packet = new byte[3];
            try
            {
                while (ReadPacket(client, packet))
                {
                    byte command = packet[1];
                    Console.WriteLine("command " + command.ToString("X2"));
                    if (command == 0x5A)
                    {
                        lock (streamLock)
                        {
                            // a start while a stream runs changes nothing
                            if (streamSocket != null)
                            {
                                continue;
                            }
                            streamSocket = client;
                        }
                        Stream(client);
                        return;
                    }
                    if (command == 0x56)
                    {
                        lock (streamLock)
                        {
                            if (streamSocket != null)
                            {
                                streamSocket.Close();
                                streamSocket = null;
                            }
                        }
                    }
                    if (command >= 0xE0 && command <= 0xE8)
                    {
                        rate = rates[command - 0xE0];
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        // fills packet with the next 3 bytes; false when the client has closed the connection
        private static bool ReadPacket(Socket client, byte[] packet)
        {
            int size = 0;
            while (size < packet.Length)
            {
                int read = client.Receive(packet, size, packet.Length - size, SocketFlags.None);
                if (read == 0)
                {
                    return false;
                }
                size += read;
            }
            return true;
        }

        // sends the file line after line, looping, one line per sample period, until 56 closes it
        private static void Stream(Socket client)
        {
            Stopwatch clock = Stopwatch.StartNew();
            int streamRate = rate;
            long sent = 0;
            int line = 0;
            try
            {
                while (true)
                {
                    // a new rate applies from now on
                    if (streamRate != rate)
                    {
                        streamRate = rate;
                        clock.Restart();
                        sent = 0;
                    }
                    long due = clock.ElapsedTicks * streamRate / Stopwatch.Frequency;
                    for (; sent < due; sent++)
                    {
                        client.Send(Packets(lines[line]));
                        line = (line + 1) % lines.Length;
                    }
                    Thread.Sleep(1);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                lock (streamLock)
                {
                    if (streamSocket == client)
                    {
                        streamSocket = null;
                    }
                }
                client.Close();
            }
        }

        // one packet per column: "03" and "0A1F" for column 3 holding 0A1F
        private static byte[] Packets(string line)
        {
            string[] tokens = line.Split(',');
            StringBuilder packets = new StringBuilder();
            for (int i = 0; i < tokens.Length; i++)
            {
                packets.Append(i.ToString("D2")).Append(tokens[i].Trim());
            }
            return Encoding.ASCII.GetBytes(packets.ToString());
        }
    }
}

// Stand-in for the radio: answers, on the other end of socat's pty pair, what SerialManager
// sends, and keeps a 24-bit flash image that the end of a write run saves to a file.
// Usage: mono Radio.exe PORT VERSION IMAGEFILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace Radio
{
    internal static class Program
    {
        private const string CMDOK = "#CMDOK\r\n";
        private const string CMDER = "#CMDER\r\n";
        private static readonly string CFLSD = withCheckSum("#CFLSD\t00\t");

        private static readonly byte[] flash = new byte[0x1000000];

        private static void Main(string[] args)
        {
            erase();
            using (SerialPort port = new SerialPort(args[0]))
            {
                port.Open();
                Console.WriteLine("[ready]" + args[0]);
                List<byte> command = new List<byte>();
                while (true)
                {
                    int b = port.ReadByte();
                    // Bytes before a '#' are skipped; a command ends with CRLF.
                    if (command.Count == 0 && b != '#')
                    {
                        continue;
                    }
                    command.Add((byte)b);
                    if (b != '\n' || command[command.Count - 2] != '\r')
                    {
                        continue;
                    }

                    string text = Encoding.ASCII.GetString(command.ToArray());
                    command.Clear();
                    Console.WriteLine("[received]" + text.TrimEnd());
                    string reply = answer(text, args[1], args[2]);
                    if (reply != null)
                    {
                        byte[] buffer = Encoding.ASCII.GetBytes(reply);
                        port.Write(buffer, 0, buffer.Length);
                    }
                }
            }
        }

        private static string answer(string text, string version, string imageFile)
        {
            int last = text.LastIndexOf('\t');
            if (last >= 0 && text.Substring(last + 1, 2) != checkSum(text.Substring(0, last + 1)))
            {
                return "#CMDSM\r\n";
            }

            string[] fields = text.TrimEnd('\r', '\n').Split('\t');
            switch (fields[0])
            {
                case "#CMDOK":
                    return null;
                case "#CFLSL":
                case "#CMDNR":
                case "#CFLID":
                case "#CMDSY":
                    return CMDOK;
                case "#CFLER":
                    erase();
                    return CMDOK;
                case "#CFLCB":
                    return Array.TrueForAll(flash, b => b == 0xFF) ? CMDOK : CMDER;
                case "#CVRRQ":
                    return withCheckSum("#CVRDQ\t" + version + "\t");
                case "#CFLWR":
                    int address = Convert.ToInt32(fields[1], 16);
                    for (int i = 0; i < fields[3].Length / 2; i++)
                    {
                        flash[address + i] = Convert.ToByte(fields[3].Substring(i * 2, 2), 16);
                    }
                    return CFLSD;
                case "#CFLSR":
                    return CFLSD;
                case "#CFLMC":
                    if (fields[1] == "01")
                    {
                        return CFLSD;
                    }
                    if (fields[1] == "03")
                    {
                        File.WriteAllBytes(imageFile, flash);
                        return "#CMDND\r\n";
                    }
                    break;
            }
            return "#CMDUN\r\n";
        }

        private static void erase()
        {
            for (int i = 0; i < flash.Length; i++)
            {
                flash[i] = 0xFF;
            }
        }

        /// <summary>
        /// The XOR of every byte, as two hex digits.
        /// </summary>
        private static string checkSum(string text)
        {
            int sum = 0;
            foreach (char c in text)
            {
                sum ^= c;
            }
            return ((byte)sum).ToString("X2");
        }

        private static string withCheckSum(string text)
        {
            return text + checkSum(text) + "\r\n";
        }
    }
}

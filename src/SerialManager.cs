/*
 * Drives a device over a serial port at 460800 baud. Start opens the port named in the registry
 * and starts a thread that runs ReceiveData until the port closes. The SendSerial overloads build
 * ASCII commands, mostly tab-separated fields followed by a two-hex-digit XOR checksum and CRLF,
 * and write them synchronously. Replies are classified by the tokens they contain and reported on
 * the receive thread through DataReceived, ReadReceived or LoggerReceived, so handlers must be
 * attached before Start. Close shuts the port, which ends the loop, and then waits for the thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Threading;

namespace GARDAREL
{
    /// <summary>
    /// シリアルポートへの入出力
    /// </summary>
    class SerialManager
    {
        /// <summary>
        /// Raised with the decoded data field of a #CFLRD reply and its address and size fields;
        /// data is null when that field has odd length or is not hex.
        /// </summary>
        internal delegate void DataReadReceivedHandler(byte[] data, int position, int size);

        internal event DataReadReceivedHandler ReadReceived;

        /// <summary>
        /// ReceiveData reports each recognised reply with one of these; CmdStatusOK is used both
        /// for a #CFLSD status of 00 and for a valid #CVRDQ reply.
        /// </summary>
        internal enum ReceiveResult
        {
            CmdOK,
            CmdError,
            CmdUnknown,
            CmdCheckSum,
            CmdStatusOK,
            CmdStatusNG,
            AnswerOK,
            AnswerERROR,
            DataError,
            UNKNOW,
            CmdNd,
            Cvrdq,
        }

        internal delegate void ReceivedNotifyEventHandler(ReceiveResult result);

        internal event ReceivedNotifyEventHandler DataReceived;

        /// <summary>
        /// Receives the whole raw chunk, not a parsed line, whenever the examined text starts with
        /// $PMTK.
        /// </summary>
        internal delegate void LoggerReceivedEventHandler(byte[] data);

        internal event LoggerReceivedEventHandler LoggerReceived;

        internal enum SendCommand
        {
            /// <summary>0X50の送出</summary>
            CharCode50h,
            /// <summary>0X30の送出</summary>
            CharCode30h,
            /// <summary>書き込みシーケンス開始</summary>
            StartCP,
            /// <summary>シンク取り</summary>
            Sync,
            /// <summary>メモリチェック</summary>
            CheckStatus,
            /// <summary>メモリ書き込み</summary>
            WriteMemory,
            /// <summary>メモリ読み込み</summary>
            ReadMemory,
            /// <summary>OK返送</summary>
            RepOK,
            /// <summary>ログ取得</summary>
            ReadLog,
            /// <summary>ログ状態取得</summary>
            StatusLog,
            /// <summary>ログ削除</summary>
            EraseLog,
            /// <summary>
            /// Each command from here on, like CheckStatus, is sent with the XOR checksum and CRLF
            /// appended.
            /// </summary>
            FlashErase,
            CheckBlank,
            CommandNr,
            FlashID,
            CommandMd,
            CommandMdr,
            Cvrrq,
            FlashSelect,
        }

        /// <summary>
        /// The templates end with a tab so the checksum becomes the last field, the same layout
        /// checkSum expects on replies. In CFLRR and CFLWR the address is padded to at least six
        /// hex digits and the size to two.
        /// </summary>
        private const string Format_CFLSR = "#CFLSR\t00\t";
        private const string Format_CMDOK = "#CMDOK\r\n";
        private const string Format_CFLRR = "#CFLRR\t{0:X6}\t{1:X2}\t";
        private const string Format_CFLWR = "#CFLWR\t{0:X6}\t{1:X2}\t{2}\t";
        private const string Format_CFLER = "#CFLER\t000000\t";
        private const string Format_CFLCB = "#CFLCB\t000000\t";
        private const string Format_CFLSL = "#CFLSL\t";
        private const string Format_CMDNR = "#CMDNR\tSTANDARD HORIZON\t";
        /// <summary>
        /// Each '!' is sent as a NUL byte; getCheckSum skips '!', which gives the same result as
        /// XORing in the NUL.
        /// </summary>
        private const string Format_CFLID = "#CFLID\tAM059N!!!!\t";
        private const string Format_CFLID_AIS = "#CFLID\tAM059N-AIS\t";
        private const string Format_CMDSY = "#CMDSY\r\n";
        private const string Format_CMDMD = "#CFLMC\t01\t";
        private const string Format_CMDMDR = "#CFLMC\t03\t";
        private const string Format_CVRRQ = "#CVRRQ\t";

        private const string Format_ACMD = "ACMD:002\r\n";
        /// <summary>
        /// These lines carry their own '*' checksum and are written exactly as they stand.
        /// </summary>
        private const string Format_PMTK = "$PMTK622,1*29\r\n";
        private const string Format_PMTK_Status = "$PMTK183*38\r\n";
        private const string Format_PMTK_Erase = "$PMTK184,1*22\r\n";

        // 機種固有
        private const string CFLSD = "#CFLSD";
        /// <summary>
        /// Reply tokens searched for in each received chunk; those ending in CRLF match only when
        /// that whole line arrived in a single chunk.
        /// </summary>
        private const string CFLRD = "#CFLRD";
        private const string CMDOK = "#CMDOK\r\n";
        private const string CMDER = "#CMDER\r\n";
        private const string CMDUN = "#CMDUN\r\n";
        private const string CMDND = "#CMDND";
        private const string CVRRQ = "#CVRRQ";
        private const string CVRDQ = "#CVRDQ";
        private const string CMDSM = "#CMDSM\r\n";

        /// <summary>
        /// Matched only at the start of the examined text, unlike the # tokens.
        /// </summary>
        private const string AnswerOK = "OK\r\n";
        private const string AnswerERROR = "ERROR\r\n";

        private const string CharCode50h = "P";
        private const string CharCode30h = "0";

        private const string PMTK = "$PMTK";

        private SerialPort myPort = null;

        private Thread receiveThread = null;

        internal SerialManager()
        {

        }

        /// <summary>
        /// Returns false if reading the port name, setting a property or opening the port fails,
        /// and the receive thread starts only after a successful open. A second call replaces
        /// myPort and receiveThread without closing the earlier ones.
        /// </summary>
        internal bool Start()
        {
            // COMポート設定
            try
            {
                myPort = new SerialPort();
                myPort.PortName = (string)YCE01Utility.GetRegistoryData(YCE01Utility.RegistoryDataType.COMPort);
                // Only the port name comes from the registry; if that value is not a string, the
                // cast throws and is caught like an open failure.
                myPort.BaudRate = 460800;
                myPort.Parity = Parity.None;
                myPort.StopBits = StopBits.One;
                myPort.WriteTimeout = YCE01Utility.Timeout;
                myPort.ReadTimeout = YCE01Utility.Timeout;

                myPort.Open();
            }
            catch
            {
                return false;
            }

            // データ受信スレッドスタート
            receiveThread = new Thread(ReceiveWork);
            // The thread is not marked as background, so it keeps the process alive until
            // ReceiveData returns, that is, until the port is closed.
            receiveThread.Start(this);

            return true;
        }

        /// <summary>
        /// Static entry point for the thread; the object passed to Thread.Start is the manager
        /// itself.
        /// </summary>
        internal static void ReceiveWork(object target)
        {
            SerialManager obj = target as SerialManager;
            obj.ReceiveData();
        }

        /// <summary>
        /// WriteMemory and ReadMemory reach the default case and return false, since they need the
        /// overloads that take an address. Any exception, such as a port not yet opened, a closed
        /// port or a write timeout, also yields false.
        /// </summary>
        internal bool SendSerial(SendCommand mode)
        {
            try
            {
                string cmd;
                switch (mode)
                {
                    case SendCommand.CharCode50h:
                        cmd = CharCode50h;
                        break;
                    case SendCommand.CharCode30h:
                        cmd = CharCode30h;
                        break;
                    case SendCommand.StartCP:
                        cmd = Format_ACMD;
                        break;
                    case SendCommand.Sync:
                        cmd = Format_CMDSY;
                        break;
                    case SendCommand.CheckStatus:
                        cmd = Format_CFLSR + getCheckSum(Format_CFLSR) + "\r\n";
                        break;
                    case SendCommand.RepOK:
                        cmd = Format_CMDOK;
                        break;
                    case SendCommand.ReadLog:
                        cmd = Format_PMTK;
                        break;
                    case SendCommand.StatusLog:
                        cmd = Format_PMTK_Status;
                        break;
                    case SendCommand.EraseLog:
                        cmd = Format_PMTK_Erase;
                        break;
                    case SendCommand.FlashErase:
                        cmd = Format_CFLER;
                        cmd += getCheckSum(cmd) + "\r\n";
                        break;
                    case SendCommand.CheckBlank:
                        cmd = Format_CFLCB;
                        cmd += getCheckSum(cmd) + "\r\n";
                        break;
                    case SendCommand.CommandNr:
                        cmd = Format_CMDNR;
                        cmd += getCheckSum(cmd) + "\r\n";
                        break;
                    case SendCommand.FlashID:
                        cmd = Format_CFLID;
                        if (YCE01Resources.CaptionStartModel == "AIS")
                        {
                            cmd = Format_CFLID_AIS;
                        }
                        cmd += getCheckSum(cmd) + "\r\n";
                        break;
                    case SendCommand.CommandMd:
                        cmd = Format_CMDMD;
                        cmd += getCheckSum(cmd) + "\r\n";
                        break;
                    case SendCommand.CommandMdr:
                        cmd = Format_CMDMDR;
                        cmd += getCheckSum(cmd) + "\r\n";
                        break;
                    case SendCommand.Cvrrq:
                        cmd = Format_CVRRQ;
                        cmd += getCheckSum(cmd) + "\r\n";
                        break;
                    case SendCommand.FlashSelect:
                        cmd = Format_CFLSL;
                        // An unrecognised model adds no selector field, but the checksum and CRLF
                        // are still appended.
                        switch (YCE01Resources.CaptionStartModel)
                        {
                            case "Radio":
                                cmd += "02\t";
                                break;
                            case "AIS":
                                cmd += "03\t";
                                break;
                        }
                        cmd += getCheckSum(cmd) + "\r\n";
                        break;

                    default:
                        return false;
                }

                byte[] buffer = Encoding.ASCII.GetBytes(cmd);
                // The substitution runs after the checksum is built, so the console log still
                // shows '!' while the port receives 0x00.
                for (int i = 0; i < buffer.Length; i++)
                {
                    if (buffer[i] == '!')
                    {
                        buffer[i] = 0x00;
                    }
                }
                myPort.Write(buffer, 0, buffer.Length);
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + "[送信]" + cmd);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Position 0x1000, size 2 and bytes 0A FF give "#CFLWR\t001000\t02\t0AFF\t" plus checksum
        /// and CRLF. size is sent as given and is not compared with buffer.Length, and a null
        /// buffer yields an empty data field.
        /// </summary>
        internal bool SendSerial(SendCommand mode, int position, byte size, byte[] buffer)
        {
            if (mode != SendCommand.WriteMemory)
            {
                return false;
            }

            try
            {
                string data = byteToString(buffer);
                string cmd = string.Format(Format_CFLWR, position, size, data);
                cmd += getCheckSum(cmd) + "\r\n";

                byte[] buff = Encoding.ASCII.GetBytes(cmd);
                myPort.Write(buff, 0, buff.Length);
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + "[送信]" + cmd);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only sends the request; the answer arrives later as a #CFLRD reply and is delivered
        /// through ReadReceived on the receive thread.
        /// </summary>
        internal bool SendSerial(SendCommand mode, int position, byte size)
        {
            if (mode != SendCommand.ReadMemory)
            {
                return false;
            }

            try
            {
                string cmd = string.Format(Format_CFLRR, position, size);
                cmd += getCheckSum(cmd) + "\r\n";

                byte[] buff = Encoding.ASCII.GetBytes(cmd);
                myPort.Write(buff, 0, buff.Length);
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + "[送信]" + cmd);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// {0x0A, 0xFF} becomes "0AFF", always two uppercase digits per byte.
        /// </summary>
        private string byteToString(byte[] inputData)
        {
            if (inputData == null)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();
            foreach (byte b in inputData)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// "0A1B" gives {0x0A, 0x1B}; an odd length, a non-hex pair or a null string gives null
        /// rather than a partial array.
        /// </summary>
        private byte[] stringToByte(string inputString)
        {
            try
            {
                if ((inputString.Length % 2) == 1)
                {
                    return null;
                }

                List<byte> res = new List<byte>();
                for (int i = 0; i < (inputString.Length / 2); i++)
                {
                    res.Add(Convert.ToByte(inputString.Substring(i * 2, 2), 16));
                }

                return res.ToArray();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// XORs every character from the first on, skipping '!', and prints the low byte as two
        /// uppercase hex digits: "AB" gives 0x41 ^ 0x42 = 0x03, so "03". The first character is
        /// read unconditionally, so an empty string throws.
        /// </summary>
        private string getCheckSum(string inStr)
        {
            char sum = inStr[0];
            for (int i = 1; i < inStr.Length; i++)
            {
                if (inStr[i] != '!')
                {
                    sum ^= inStr[i];
                }
            }
            return ((byte)sum).ToString("X2");
        }

        /// <summary>
        /// Expects a line of fields, then a last tab, two hex digits and CRLF, and XORs the
        /// characters up to and including that tab, as getCheckSum covers the trailing tab of
        /// outgoing templates. "#A\t6B\r\n" passes because 0x23 ^ 0x41 ^ 0x09 = 0x6B, and lowercase
        /// digits never match.
        /// </summary>
        private bool checkSum(string buffer)
        {
            if (!buffer.EndsWith("\r\n"))
            {
                return false;
            }

            int idx = buffer.LastIndexOf('\t');

            char code = buffer[0];
            for (int i = 1; i <= idx; i++)
            {
                code ^= buffer[i];
            }
            string chk = ((byte)code).ToString("X2");

            if (chk == buffer.Substring(idx + 1, 2))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads everything available as one chunk and tests the chunk, not a line, so a reply
        /// split across reads matches nothing and one chunk can raise several events. The tests run
        /// in this order and are not exclusive, and the #CVRDQ and #CFLSD blocks reassign line, so
        /// later tests see only the trimmed reply. Any exception, including one from a handler or
        /// an unsubscribed event, abandons the rest of that chunk, and the loop repeats until the
        /// port is closed.
        /// </summary>
        internal void ReceiveData()
        {
            if (myPort == null)
            {
                return;
            }

            do
            {
                try
                {
                    int readSize = myPort.BytesToRead;
                    if (readSize > 0)
                    {
                        byte[] buff = new byte[readSize];

                        // Read may return fewer bytes than asked, so it repeats until all readSize
                        // bytes are in buff.
                        for (int i = 0; i < readSize; )
                        {
                            int ret = myPort.Read(buff, i, readSize - i);
                            i += ret;
                        }

                        string line = Encoding.ASCII.GetString(buff);

                        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + "[受信]" + line);

                        if (line.Contains(CMDOK))
                        {
                            DataReceived(ReceiveResult.CmdOK);
                        }

                        if (line.Contains(CMDER))
                        {
                            DataReceived(ReceiveResult.CmdError);
                        }

                        if (line.Contains(CMDUN))
                        {
                            DataReceived(ReceiveResult.CmdUnknown);
                        }

                        if (line.Contains(CMDSM))
                        {
                            DataReceived(ReceiveResult.CmdCheckSum);
                        }

                        if (line.Contains(CMDND))
                        {
                            DataReceived(ReceiveResult.CmdNd);
                        }

                        if (line.Contains(CVRDQ))
                        {
                            int idxa = line.IndexOf(CVRDQ);
                            line = line.Substring(idxa);
                            // The reply is cut after its first CRLF. Without one only "#" is
                            // left and checkSum fails; checkSum then needs exactly three fields.
                            line = line.Substring(0, line.IndexOf("\r\n") + 2);
                            string[] parts = line.Split(new char[] { '\t' });
                            if (checkSum(line) && (parts.Length == 3))
                            {
                                // The event fires before parts[1] is stored in version, so a
                                // handler that reads version during it sees the previous value.
                                DataReceived(ReceiveResult.CmdStatusOK);
                                YCE01Utility.version = parts[1];
                            }
                            else
                            {
                                DataReceived(ReceiveResult.DataError);
                            }
                        }

                        if (line.Contains(CFLSD))
                        {
                            // Cut to 14 characters, the length of "#CFLSD\t00\tXX\r\n" with its
                            // two-character status and checksum; a shorter remainder makes
                            // Substring throw and the chunk is dropped.
                            int idx = line.IndexOf(CFLSD);
                            line = line.Substring(idx);
                            line = line.Substring(0, 14);
                            string[] parts = line.Split(new char[] { '\t' });
                            if (checkSum(line) && (parts.Length == 3))
                            {
                                if (parts[1] == "00")
                                {
                                    DataReceived(ReceiveResult.CmdStatusOK);
                                }
                                else
                                {
                                    DataReceived(ReceiveResult.CmdStatusNG);
                                }
                            }
                            else
                            {
                                DataReceived(ReceiveResult.DataError);
                            }
                        }

                        // Needs the text to begin with the token and to have five fields: token,
                        // address, size, data, and checksum with CRLF. A hex field that fails to
                        // parse leaves p or s at 0, and data may be null when ReadReceived is
                        // raised.
                        if (line.StartsWith(CFLRD))
                        {
                            string[] parts = line.Split(new char[] { '\t' });
                            if (checkSum(line) && (parts.Length == 5))
                            {
                                int p;
                                int.TryParse(parts[1], System.Globalization.NumberStyles.HexNumber, null, out p);

                                byte s;
                                byte.TryParse(parts[2], System.Globalization.NumberStyles.HexNumber, null, out s);

                                byte[] data = stringToByte(parts[3]);

                                ReadReceived(data, p, s);
                            }
                            else
                            {
                                DataReceived(ReceiveResult.DataError);
                            }
                        }

                        if (line.StartsWith(AnswerOK))
                        {
                            DataReceived(ReceiveResult.AnswerOK);
                        }

                        if (line.StartsWith(AnswerERROR))
                        {
                            DataReceived(ReceiveResult.AnswerERROR);
                        }

                        if (line.StartsWith(PMTK))
                        {
                            // Passes the full raw bytes, not the possibly trimmed line.
                            LoggerReceived(buff);
                        }
                    }
                }
                catch (Exception)
                {
                }
            } while (myPort.IsOpen);
        }

        /// <summary>
        /// Closing the port makes IsOpen false, which ends the ReceiveData loop, and Join then
        /// waits for it; errors in either step are ignored. It must not be called from an event
        /// handler, since handlers run on the receive thread, which would then wait on itself.
        /// </summary>
        internal void Close()
        {
            try
            {
                if (myPort != null)
                {
                    myPort.Close();
                }
            }
            catch { }

            try
            {
                if (receiveThread != null)
                {
                    receiveThread.Join();
                }
            }
            catch { }
        }
    }
}

/*
 * Keeps a byte image of the device memory and converts fields in it to and from .NET values.
 * createMemoryMapTable must run before GetData or SetData. Those two look each DataManagerID up in
 * _MemoryMapTable for an offset, a byte count and a conversion kind. They then use the big-endian
 * integer, BCD frequency or 0xFF-terminated ASCII helpers, and SetData also sets Edited.
 * FirmConvert fills the same buffer from the text lines in _Firmware, which are S-records whose
 * hex digits are first swapped pairwise, and places each data byte at its address minus a base
 * chosen by the start-up model.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GARDAREL
{
    /// <summary>
    /// バイナリデータの取得、設定
    /// </summary>
    partial class DataManager
    {
        internal delegate bool CheckDelegate(DataManagerID id);

        /// <summary>
        /// Holds the layout of every ID the accessors accept; an ID defined in the enum but missing
        /// here makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<DataManagerID, MemoryMapTableData> _MemoryMapTable;        //データテーブル

        /// <summary>
        /// Copies mem byte by byte from position with no length check, so a block running past the
        /// end of _BinaryData throws IndexOutOfRangeException after the earlier bytes are already
        /// written.
        /// </summary>
        internal void SetMemory(int position, byte[] mem)
        {
            foreach (byte b in mem)
            {
                _BinaryData[position++] = b;
            }
        }

        internal bool CheckMemory(out uint errCode)
        {
            errCode = 0x00;
            return true;
        }

        /// <summary>
        /// Returns a boxed int for Int fields, a digit string for Frequency fields and text for
        /// String fields; any other conversion kind in the table yields null. The enum check
        /// rejects cast values outside DataManagerID before the table is consulted.
        /// </summary>
        internal object GetData(DataManagerID id)
        {
            if (!Enum.IsDefined(typeof(DataManagerID), id))
            {
                throw new YCE01Exception("Invalid ID");
            }

            MemoryMapTableData data = _MemoryMapTable[id];

            switch (data.DataType)
            {
                case DataManagerConvType.Int:
                    {
                        // Big-endian bytes are right-aligned in a 4-byte buffer and reversed for
                        // BitConverter on a little-endian host: Size 2 with bytes 12 34 gives 00
                        // 00 12 34, then 34 12 00 00, read as 0x1234 = 4660. The upper bytes are
                        // zero, so there is no sign extension and FF FF reads as 65535.
                        byte[] buff = new byte[4];
                        Array.Copy(_BinaryData, data.MemoryPosition, buff, 4 - data.Size, data.Size);
                        Array.Reverse(buff);
                        return BitConverter.ToInt32(buff, 0);
                    }
                case DataManagerConvType.Frequency:
                    return getBCD(data.MemoryPosition, data.Size);
                case DataManagerConvType.String:
                    return getString(data.MemoryPosition, data.Size);
            }

            return null;
        }

        /// <summary>
        /// data must be an int for Int fields and a string for Frequency and String fields;
        /// otherwise YCE01Exception is thrown before anything is written. Edited is set after every
        /// call that did not throw, including for kinds the switch ignores.
        /// </summary>
        internal void SetData(DataManagerID id, object data)
        {
            if (!Enum.IsDefined(typeof(DataManagerID), id))
            {
                throw new YCE01Exception("Invalid ID");
            }

            MemoryMapTableData item = _MemoryMapTable[id];

            switch (item.DataType)
            {
                case DataManagerConvType.Int:
                    if (data is int)
                    {
                        int v = (int)data;
                        // Only the low Size bytes of the big-endian form are kept, so larger
                        // values are truncated without error: 0x12345 with Size 2 gives 45 23 01
                        // 00, reversed to 00 01 23 45, and bytes 23 45 are stored.
                        byte[] buff = BitConverter.GetBytes(v);
                        Array.Reverse(buff);
                        Array.Copy(buff, 4 - item.Size, _BinaryData, item.MemoryPosition, item.Size);
                    }
                    else
                    {
                        throw new YCE01Exception("Data Type Error : Int");
                    }
                    break;
                case DataManagerConvType.Frequency:
                    if (data is string)
                    {
                        setBCD((string)data, item.MemoryPosition, item.Size);
                    }
                    else
                    {
                        throw new YCE01Exception("Data Type Error : Frequency");
                    }
                    break;
                case DataManagerConvType.String:
                    if (data is string)
                    {
                        setString((string)data, item.MemoryPosition, item.Size);
                    }
                    else
                    {
                        throw new YCE01Exception("Data Type Error : String");
                    }
                    break;
            }

            Edited = true;
        }

        /// <summary>
        /// Renders each byte as two uppercase hex digits, so 15 67 50 becomes "156750". A result
        /// that int.TryParse accepts is returned as it is. Otherwise an all-F field counts as unset
        /// and becomes an empty string, and anything else, such as "1567FF" or a digit string too
        /// large for int, raises YCE01Exception.
        /// </summary>
        private string getBCD(int position, int size)
        {
            string value = string.Empty;

            for (int i = 0; i < size; i++)
            {
                string str = Convert.ToString(_BinaryData[position + i], 16).PadLeft(2, '0').ToUpper();
                value += str;
            }

            int r;
            if (!int.TryParse(value, out r))
            {
                string s = value.Replace("F", string.Empty);
                if (string.IsNullOrEmpty(s))
                {
                    value = string.Empty;
                }
                else
                {
                    throw new YCE01Exception("Frequency Data Error.");
                }
            }

            return value;
        }

        /// <summary>
        /// Inverse of getBCD: a null or empty value becomes size*2 'F' characters, so an erased
        /// field reads back as empty. Otherwise the string needs exactly two characters per byte,
        /// each pair parsed as hex: "156750" with size 3 stores 15 67 50. A non-hex pair makes
        /// byte.Parse throw FormatException after the earlier bytes are already stored.
        /// </summary>
        private void setBCD(string value, int position, int size)
        {
            if (string.IsNullOrEmpty(value))
            {
                value = string.Empty.PadLeft(size * 2, 'F');
            }

            if (value.Length != size * 2)
            {
                throw new YCE01Exception("Invalid BCD Data.");
            }

            for (int i = 0; i < size; i++)
            {
                string substr = value.Substring(i * 2, 2);
                byte b = byte.Parse(substr, System.Globalization.NumberStyles.HexNumber);
                _BinaryData[position + i] = b;
            }
        }

        /// <summary>
        /// The text ends at the first 0xFF within maxLength bytes, or runs the full maxLength, and
        /// trailing NULs are then trimmed; for 41 42 FF ... the result is "AB".
        /// </summary>
        private string getString(int position, int maxLength)
        {
            int termPosition = Array.IndexOf(_BinaryData, (byte)0xFF, position, maxLength);
            int len = maxLength;
            if (termPosition >= 0)
            {
                len = termPosition - position;
            }
            string str = Encoding.ASCII.GetString(_BinaryData, position, len);
            return str.TrimEnd(new char[] { '\0' });
        }

        private void setString(string value, int position, int size)
        {
            // Pre-filling with 0xFF leaves the terminator getString looks for after shorter text,
            // while a value of exactly size characters has none and reads back at full length. A
            // longer value makes GetBytes throw ArgumentException before the copy, and non-ASCII
            // characters are encoded as '?'.
            byte[] buff = new byte[size];
            for (int i = 0; i < buff.Length; i++)
            {
                buff[i] = 0xFF;
            }

            Encoding.ASCII.GetBytes(value, 0, value.Length, buff, 0);
            Array.Copy(buff, 0, _BinaryData, position, size);
        }

        /// <summary>
        /// Bits are numbered from the most significant bit of the first byte: index 10 selects byte
        /// position+1 with mask 0x80 &gt;&gt; 2 = 0x20.
        /// </summary>
        private bool getBool(int position, int index)
        {
            int byteIndex = position + (index / 8);
            int mask = 0x80 >> (index % 8);

            if ((_BinaryData[byteIndex] & mask) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same numbering as getBool and changes only the selected bit, leaving the other
        /// seven bits of that byte as they were.
        /// </summary>
        private void setBool(bool value, int position, int index)
        {
            int byteIndex = position + (index / 8);
            byte mask = (byte)(0x80 >> (index % 8));

            if (!value)
            {
                _BinaryData[byteIndex] &= (byte)~mask;
            }
            else
            {
                _BinaryData[byteIndex] |= mask;
            }
        }

        /// <summary>
        /// GetData and SetData act only on Int, Frequency and String; the other kinds pass through
        /// their switches without a conversion.
        /// </summary>
        internal enum DataManagerConvType
        {
            Int,
            Frequency,
            GPSTimeSetup,
            ListMemoryBook,
            MemoryBook,
            ListWeatherChannel,
            UsableFrequencyBand,
            String,
        };

        /// <summary>
        /// MemoryPosition is an offset into _BinaryData and Size a byte count; for Int fields Size
        /// can be at most 4, since the copy offset is 4 - Size.
        /// </summary>
        internal class MemoryMapTableData
        {
            internal DataManagerConvType DataType { get; set; }
            internal int MemoryPosition { get; set;}
            internal int Size { get; set;}

            internal MemoryMapTableData(DataManagerConvType dataType, int memoryPosition, int size)
            {
                this.DataType = dataType;
                this.MemoryPosition = memoryPosition;
                this.Size = size;
            }
        }

        /// <summary>
        /// Replaces any earlier table with one holding two 2-byte integer fields, at offset 0 and
        /// at 0x3FFE; each new DataManagerID member needs an entry here.
        /// </summary>
        private void createMemoryMapTable()
        {
            Dictionary<DataManagerID, MemoryMapTableData> map = new Dictionary<DataManagerID, MemoryMapTableData>();

            map.Add(DataManagerID.HeaderModelCode, new MemoryMapTableData(DataManagerConvType.Int, 0x000000, 2));
            map.Add(DataManagerID.FooterModelCode, new MemoryMapTableData(DataManagerConvType.Int, 0x003ffe, 2));

            this._MemoryMapTable = map;
        }

        internal enum DataManagerID
        {
            HeaderModelCode,
            FooterModelCode,
        }


        /// <summary>
        /// Sets the whole map to 0xFF first, so addresses no record covers read as erased bytes.
        /// Each line up to the first null entry is then de-substituted and parsed as an S-record,
        /// and lines whose type is not S1, S2 or S3 are dropped after their first two characters.
        /// </summary>
        private void FirmConvert()
        {
            string code, code_backup;
            int cnt = 2;
            int length = 256;
            byte dat = 0x00;
            int dataCnt = 0x0000;
            int memoryAddress = 0;
            bool end;
            bool header;

            for (int i = 0; i < YCE01Utility.MemoryMapSize; i++)
            {
                _BinaryData[i] = 0xff;
            }

            // At most 0xFFFF lines are read, and reading stops earlier at the first null entry.
            for (int i = 0; i < 0xffff; i++)
            {
                if (_Firmware[i] == null)
                {
                    break;
                }

                cnt = 2;
                end = false;
                header = false;

                // Swaps F with 0, 7 with 4 and 6 with 5 in place, keeping 'S' and the digits 1-3,
                // so the S1-S3 type markers survive. The swap is its own inverse and rewrites
                // _Firmware itself, so a second call on the same lines would restore the first
                // digits before parsing.
                for (int j = 0; j < Firmware[i].Length; j++)
                {
                    code = _Firmware[i].Substring(j, 1);
                    code_backup = code;

                    switch (code)
                    {
                        case "F":
                            code = "0";
                            break;
                        case "7":
                            code = "4";
                            break;
                        case "6":
                            code = "5";
                            break;
                        case "5":
                            code = "6";
                            break;
                        case "4":
                            code = "7";
                            break;
                        case "0":
                            code = "F";
                            break;
                    }
                    if (code != code_backup)
                    {
                        _Firmware[i] = _Firmware[i].Remove(j, 1);
                        _Firmware[i] = _Firmware[i].Insert(j, code);
                    }
                }

                // j counts characters, so j/2 is the number of pairs already consumed: pair 0 is
                // the record type, pair 1 the byte count, then cnt address bytes, then data.
                for (int j = 0; j < Firmware[i].Length; )
                {
                    code = _Firmware[i].Substring(j, 2);
                    switch (j)
                    {
                        case 0:
                            switch (code)
                            {
                                // cnt is the address width in bytes: 2, 3 or 4 for S1, S2 or S3.
                                case "S1":
                                    cnt = 2;
                                    break;
                                case "S2":
                                    cnt = 3;
                                    break;
                                case "S3":
                                    cnt = 4;
                                    break;
                                default:
                                    header = true;
                                    // データレコードでないのでBREAK
                                    break;
                            }
                            // レングス初期化
                            length = 256;
                            break;

                        case 2:
                            // レングス（少なくともAdressが代入されているはず）
                            length = byte.Parse(code, System.Globalization.NumberStyles.HexNumber);
                            // メモリアドレス
                            memoryAddress = 0;
                            break;

                        default:
                            if (!end)
                            {
                                // Address bytes accumulate big-endian: for S2 the pairs E8 00 10
                                // give 0xE80010.
                                memoryAddress *= 256;
                                dat = byte.Parse(code, System.Globalization.NumberStyles.HexNumber);

                                // The top byte of an S3 address is forced to zero, which also
                                // keeps the four-byte product within int range.
                                if (cnt == 4 && j == 4)
                                {
                                    dat = 0;
                                }

                                memoryAddress += dat;

                                // The last address pair sits at j = 2 + 2*cnt (6, 8 or 10); the
                                // pairs after it are data, and dataCnt restarts at zero for each
                                // record.
                                if ((cnt == 2 && j == 6) || (cnt == 3 && j == 8) || (cnt == 4 && j == 10))
                                {
                                    end = true;
                                    dataCnt = 0;
                                }
                            }
                            else
                            {
                                dat = byte.Parse(code, System.Globalization.NumberStyles.HexNumber);

                                // With the "Radio" base, address 0xE80010 puts its first data byte
                                // at index 0x10; for any other model the bytes are parsed but not
                                // stored.
                                switch (YCE01Resources.CaptionStartModel)
                                {
                                    case "Radio":
                                        _BinaryData[memoryAddress - 0xe80000 + dataCnt] = dat;
                                        break;
                                    case "AIS":
                                        _BinaryData[memoryAddress - 0xf80000 + dataCnt] = dat;
                                        break;

                                }
                                
                                dataCnt++;
                            }
                            break;
                    }
                    j += 2;

                    // Stops once length + 1 pairs are consumed, and since the count covers
                    // address, data and checksum bytes, the final checksum pair is never read. For
                    // S1 with count 05 and address 1000, data AA BB is stored and the break comes
                    // at j = 12.
                    if (!(length + 1 > j / 2))
                    {
                        break;
                    }

                    // A non-data record ends here, right after its type pair.
                    if (header == true)
                    {
                        break;
                    }
                }
            }
        }
    }
}

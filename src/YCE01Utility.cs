/*
 * Holds the program's shared static state and helpers: the per-command table that classifies a
 * serial reply as success, error or neither, an in-memory COM port slot, the data manager and
 * main-window references, the timing values, the input-character rules and ordering, and the
 * write-area table loaded from an embedded XML resource. Nothing here is instance state, so
 * whatever Main stores is seen by every caller. CreateWriteAreaTable has to run before
 * WriteAreaTable is read, and the COM port and main window stay null until Main sets them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml;

using System.Windows.Forms;
using System.Linq;

namespace GARDAREL {

    /// <summary>
    /// ユーティリティクラス
    /// </summary>
    internal static class YCE01Utility {
        /// <summary>
        /// レジストリタイプ enum
        /// </summary>
        internal enum RegistoryDataType {
            InitializeFile = 0,
            SavePathData,
            SavePathLoggerData,
            SavePathPrintToFile,
            PrintOption,
            COMPort
        }

        /// <summary>
        /// Looked up by the command that was sent; the checker's Check returns true for a reply in
        /// the first list, false for one in the second and null otherwise. ReadMemory's success
        /// list is empty, so for it Check gives false on DataError and null for any other reply.
        /// </summary>
        internal static readonly Dictionary<SerialManager.SendCommand, SerialResultChecker> SerialResultTable =
            new Dictionary<SerialManager.SendCommand, SerialResultChecker>{
            //送信コマンド 結果
            { SerialManager.SendCommand.CheckBlank              , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdOK }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdError ,                               SerialManager.ReceiveResult.CmdUnknown, SerialManager.ReceiveResult.CmdCheckSum}) },
            { SerialManager.SendCommand.WriteMemory             , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdStatusOK }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdError , SerialManager.ReceiveResult.CmdStatusNG, SerialManager.ReceiveResult.CmdUnknown, SerialManager.ReceiveResult.CmdCheckSum, SerialManager.ReceiveResult.DataError   }) },
            { SerialManager.SendCommand.Cvrrq                   , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdStatusOK }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdError , SerialManager.ReceiveResult.CmdStatusNG, SerialManager.ReceiveResult.CmdUnknown, SerialManager.ReceiveResult.CmdCheckSum, SerialManager.ReceiveResult.DataError   }) },
            { SerialManager.SendCommand.CheckStatus             , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdStatusOK }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdError , SerialManager.ReceiveResult.CmdStatusNG, SerialManager.ReceiveResult.CmdUnknown, SerialManager.ReceiveResult.CmdCheckSum, SerialManager.ReceiveResult.DataError   }) },
            { SerialManager.SendCommand.ReadMemory              , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.DataError }) },
            { SerialManager.SendCommand.CommandMdr              , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdNd }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdError, SerialManager.ReceiveResult.CmdUnknown, SerialManager.ReceiveResult.CmdCheckSum }) },
            { SerialManager.SendCommand.CommandMd               , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdStatusOK }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdError , SerialManager.ReceiveResult.CmdStatusNG, SerialManager.ReceiveResult.CmdUnknown, SerialManager.ReceiveResult.CmdCheckSum, SerialManager.ReceiveResult.DataError   }) },
            { SerialManager.SendCommand.FlashErase              , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdOK }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdError, SerialManager.ReceiveResult.CmdUnknown, SerialManager.ReceiveResult.CmdCheckSum }) },
            { SerialManager.SendCommand.CommandNr               , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdOK }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdError, SerialManager.ReceiveResult.CmdUnknown, SerialManager.ReceiveResult.CmdCheckSum }) },
            { SerialManager.SendCommand.Sync                    , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdOK }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdError , SerialManager.ReceiveResult.CmdStatusNG, SerialManager.ReceiveResult.CmdUnknown, SerialManager.ReceiveResult.CmdCheckSum, SerialManager.ReceiveResult.DataError   }) },
            { SerialManager.SendCommand.FlashID                 , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdOK }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdError , SerialManager.ReceiveResult.CmdStatusNG, SerialManager.ReceiveResult.CmdUnknown, SerialManager.ReceiveResult.CmdCheckSum, SerialManager.ReceiveResult.DataError   }) },
            { SerialManager.SendCommand.FlashSelect             , new SerialResultChecker( new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdOK }
                                                                                         , new List<SerialManager.ReceiveResult>(){ SerialManager.ReceiveResult.CmdError, SerialManager.ReceiveResult.CmdUnknown, SerialManager.ReceiveResult.CmdCheckSum })}
        };

        internal static readonly int MemoryMapSize = 0x180000;
        private static DataManager _dataManager = null;

        /// <summary>
        /// Despite the Registory names, nothing here touches the Windows registry: the COM port
        /// lives in this static field for the life of the process and is null until
        /// SetRegistoryData stores it.
        /// </summary>
        private static object RegistoryCOMPort = null;
        /// <summary>
        /// レジストリセットメソッド
        /// </summary>
        internal static void SetRegistoryData(RegistoryDataType regType, object value) {
            // Only COMPort is kept; every other RegistoryDataType is ignored without error, so
            // setting SavePathData, for example, has no effect.
            switch(regType) {
                case RegistoryDataType.COMPort:
                    RegistoryCOMPort = value;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// レジストリ取得メソッド
        /// </summary>
        internal static object GetRegistoryData(RegistoryDataType regType) {
            // Returns null for every type except COMPort, and for COMPort too until a value has
            // been set.
            switch( regType ) {
                case RegistoryDataType.COMPort:
                    return RegistoryCOMPort;
                default:
                    break;
            }
            return null;
        }

        internal static string version = "00.00";
        #region Dataオブジェクト
        /// <summary>
        /// データマネージャ取得メソッド
        /// </summary>
        internal static DataManager GetDataManager()
        {
            return _dataManager;
        }
        /// <summary>
        /// データマネージャセットメソッド
        /// </summary>
        internal static void SetDataManager(DataManager dataManager)
        {
            _dataManager = dataManager;
        }
        #endregion

        #region MainObject
        /// <summary>
        /// メインフレーム
        /// </summary>
        private static MainFrame _MainFrame = null;

        /// <summary>
        /// メインフレームのセットアクセサ
        /// </summary>
        internal static MainFrame MainObject {
            // Set-only from outside; within this class the frame is read only by
            // SetStatusBarMessage.
            set { _MainFrame = value; }
        }
        #endregion


        #region キーボード入力チェック
        internal static readonly int Model750 = 750;

        /// <summary>
        /// 許可文字リスト
        /// </summary>
        private static readonly List<char> _AllowedMarks = new List<char>{ '+', ',', '-', '_', '/', '[', ']','.' };
        /// <summary>
        /// システム文字リスト
        /// </summary>
        private static readonly List<char> _SystemChar = new List<char> { '\t', '\r', '\n' };
        /// <summary>
        /// モデルリスト
        /// </summary>
        internal static   List<int>      ModelList         { get; set; }
        /// <summary>
        /// 出力先状態表示用文字列取得用リスト
        /// </summary>
        internal static   List<string>   DestinationList   { get; set; }
        /// <summary>
        /// パスワードモード
        /// </summary>
        internal static   bool           PasswordMode      { get; set; }
        /// <summary>
        /// タイムアウト値対
        /// </summary>
        internal static   int            Timeout           { get; set; }
        /// <summary>
        /// リトライ回数（メモリ読込）
        /// </summary>
        internal static   int            RetryCount        { get; set; }
        /// <summary>
        /// 展開モードフラグ
        /// </summary>
        internal static   bool           ExpandedFlag      { get; set; }
        /// <summary>
        /// リトライインターバル（シリアル通信）
        /// </summary>
        internal static   int            RetryInterval     { get; set; }

        /// <summary>
        /// 入力文字判定メソッド
        /// </summary>
        /// <returns>true:OK false:Error</returns>
        internal static bool CheckInputChar(char inChar) {

            // システム文字は使わせない
            if (_SystemChar.Contains(inChar))
            {
                // Tab, CR and LF are rejected first because they are control characters and the
                // IsControl test below would otherwise accept them; moving this check after it
                // would let them through.
                return false;
            }

            // 許可文字
            if (_AllowedMarks.Contains(inChar))
            {
                // The eight marks in _AllowedMarks are accepted; space is not among them and fails
                // every later test, so ' ' returns false.
                return true;
            }

            // 制御文字対策
            if (Char.IsControl(inChar))
            {
                // Every other control character passes, for example backspace (U+0008) and DEL
                // (U+007F), since Char.IsControl is true for both.
                return true;
            }


            // Unicode拡張部分はNG
            if (((int)inChar) > 0x00FF)
            {
                // Anything above U+00FF is rejected before the digit and letter tests, which
                // confines those tests to Latin-1.
                return false;
            }

            // Within Latin-1, Char.IsNumber is also true for '²', '³', '¹' and '¼' to '¾', so
            // these pass as well, not only 0 to 9.
            if (Char.IsNumber(inChar))      
            {
                // 0 - 9の数字 
                return true;
            }
            // Char.IsLetter also accepts Latin-1 letters such as 'é' or 'ß', not only A to Z.
            if (Char.IsLetter(inChar))
            {
                // 英字
                return true;
            }
            return false;
        }
        /// <summary>
        /// 文字列判定メソッド
        /// </summary>
        /// <returns>true:OK false:Error</returns>
        internal static bool CheckInputString(string inString) {
            // Stops at the first rejected character. An empty string has nothing to reject and
            // returns true, while a null string throws NullReferenceException in the foreach.
            foreach(char c in inString)
            {
                if ( !CheckInputChar(c) )
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 文字比較メソッド
        /// </summary>
        /// <remarks>
        /// 数字→英字(a→z)→許可文字(+,-_/[].)の順で比較
        /// 未入力で指定された文字属性が確認できない場合はない文字属性の方が大きいとみなす
        /// </remarks>
        /// <returns>同じ(0)/比べる文字が大きい(1)/比べる文字が小さい(-1)</returns>
        internal static int CompareChar(char xChar, char yChar)
        {
            // Ranks digits first, then letters, then the allowed marks in list order, then every
            // other character; among digits, among letters and among unlisted characters the order
            // is by code value. The CompareTo branches are only bound to give a negative, zero or
            // positive value, not exactly -1 or 1.
            if (xChar == yChar) return 0;

            if (Char.IsNumber(xChar))
            {
                if (Char.IsNumber(yChar)){
                    // 数字 vs 数字のとき
                    return xChar.CompareTo(yChar);
                } else {
                    // 数字 vs 数字以外(英字、許可文字、未入力、システム文字)のとき
                    return -1;
                }
            } else {
                // Xは数字ではない
                if (Char.IsNumber(yChar))
                {
                    return 1;
                }
                if (Char.IsLetter(xChar))
                {
                    if (Char.IsLetter(yChar))
                    {
                        // Letters compare by code value, so uppercase sorts before lowercase: 'Z'
                        // (U+005A) is smaller than 'a' (U+0061).
                        return xChar.CompareTo(yChar);
                    } else {
                        return -1;
                    }
                } else {
                    if (Char.IsLetter(yChar))
                    {
                        return 1;
                    }

                    // Both characters are now neither digits nor letters. IndexOf gives each
                    // mark's place in _AllowedMarks, or -1 for an unlisted character; for
                    // CompareChar('/', '-') xi is 4 and yi is 2, so the result is 1.
                    int xi = _AllowedMarks.IndexOf(xChar);
                    int yi = _AllowedMarks.IndexOf(yChar);
                    if (xi >= 0)
                    {
                        // xi equal to yi cannot reach here, because equal characters already
                        // returned 0 at the top, so a listed x is smaller both when y is a later
                        // mark and when y is unlisted.
                        if (yi >= 0 && xi > yi)
                        {
                            return 1;
                        } else {
                            return -1;
                        }
                    } else if (yi >= 0)
                    {
                        // An unlisted x is larger than any listed mark, matching the remark that a
                        // character with none of the expected attributes sorts last.
                        return 1;
                    }
                    return xChar.CompareTo(yChar);

                }
            }
        }
        #endregion //キーボード入力チェック



        #region ステータスバーメッセージ関数
        /// <summary>
        /// ステータスバーにメッセージ表示するためのメソッド
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        internal static void SetStatusBarMessage(string message)
        {
            if(_MainFrame != null) {
                _MainFrame.ShowStatusBar(message);
            }
        }
        #endregion

        #region GetWriteTable
        /// <summary>
        /// ライトテーブル格納リス
        /// </summary>
        internal static List<WriteArea> WriteAreaTable { get; private set; }

        /// <summary>
        /// ライトテーブルの作成
        /// </summary>
        /// <remarks>DataWriteArea.xmlよりライトテーブル作成(WriteAreaTableに値を格納)</remarks>
        internal static void CreateWriteAreaTable() {
            // The name must match the embedded file's manifest resource name exactly. If no such
            // resource exists, GetManifestResourceStream returns null and the StreamReader
            // constructor throws here, outside the try in createWriteAreaTableByStream, so the
            // exception reaches the caller.
            Assembly cep = Assembly.GetExecutingAssembly();
            using( StreamReader sr = new StreamReader( cep.GetManifestResourceStream( "GARDAREL.DataManager.DataWriteArea.xml" ), Encoding.GetEncoding( "utf-8" ) ) ) {
                createWriteAreaTableByStream(sr);
            }
        }

        /// <summary>
        /// ライトテーブル作成メソッド
        /// </summary>
        /// <param name="sr">ファイルストリーム</param>
        private static bool createWriteAreaTableByStream( StreamReader sr ) {
            try {
                // The table is replaced up front and filled as elements are read; on any failure
                // the catch below sets it to null, so callers see either a complete table or null,
                // not a partial one.
                WriteAreaTable = new List<WriteArea>();

                XmlDocument doc = new XmlDocument();
                doc.Load( sr );
                XmlNodeList nodes = doc.GetElementsByTagName( "Data" );

                WriteArea waData;

                foreach( XmlElement element in nodes ) {
                    waData = new WriteArea();
                    // Position and Size are parsed as hexadecimal, with or without a 0x prefix: a
                    // Size of "0x70000" gives 458752 and "1000" gives 4096. A value that is not
                    // hex throws and is caught below.
                    waData.Position = Convert.ToInt32( element.GetAttribute( "Position" ), 16 );
                    waData.Size = Convert.ToInt32( element.GetAttribute( "Size" ), 16 );
                    // For the AIS model the parsed values of each entry are replaced by one fixed
                    // range, Position 0xF80000 (16252928) and Size 0x70000 (458752), so the table
                    // holds one identical copy per Data element; the attributes still have to
                    // parse, since that happens first.
                    if( YCE01Resources.CaptionStartModel == "AIS" ) {
                        waData.Position = Convert.ToInt32( "0x00F80000", 16 );
                        waData.Size = Convert.ToInt32( "0x70000", 16 );
                    }
                    // Zero and negative sizes are rejected; a hex value of 80000000 or more parses
                    // to a negative int and is rejected here too, while the fixed AIS size always
                    // passes.
                    if( waData.Size <= 0 ) {
                        throw new YCE01Exception( "XML Read Error." );
                    }
                    WriteAreaTable.Add( waData );
                }
            }
            catch {
                // The bare catch also absorbs an XmlException from Load and the YCE01Exception
                // thrown above, so a failure shows only as a false return and a null table.
                WriteAreaTable = null;
                return false;
            }
            return true;
        }
        #endregion //GetWriteTable
    }
}

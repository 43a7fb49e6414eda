/*
 * Starts the application: it refuses to run without administrator rights, puts the serial timing
 * values and the write-area table into YCE01Utility, and finds the single attached radio's COM
 * port before building and running the main window. All shared state passes through YCE01Utility's
 * static members, so order matters. The data manager and COM port are stored before MainFrame is
 * created, and the frame is registered as MainObject before Init runs. Each failure shown here
 * ends in a message box and exit code -1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using System.Reflection;

using System.Management;
using System.Runtime.InteropServices;

namespace GARDAREL
{
    /// <summary>
    /// メインエントリポイントクラス
    /// </summary>
    internal static class YCE01Main {

        /// <summary>
        /// Imports the shell32 export by ordinal rather than by name; Main treats a false result as
        /// the user lacking administrator rights.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "#680")]
        static extern bool IsUserAnAdmin();

        /// <summary>
        /// メインエントリポイントメソッド
        /// </summary>
        [STAThread]
        static void Main( string[] args ) {

            try {
                // 管理者権限チェック
                if (IsUserAnAdmin() != true )
                {
                    MessageBox.Show(
                        YCE01Resources.Dialog00_14,
                        YCE01Resources.CaptionStart + YCE01Resources.CaptionStartModel,
                        MessageBoxButtons.OK
                        );
                    // Environment.Exit ends the process at once and is not an exception, so
                    // nothing after it runs and the catch below never sees it.
                    Environment.Exit(-1);
                }

                // WinForms accepts this call only before the first control is created, so it must
                // stay ahead of MainFrame's construction.
                Application.SetCompatibleTextRenderingDefault( false );


                // Startup Path
                Assembly callEntryPoint = Assembly.GetEntryAssembly();
                string   StartAssemblyPath = Path.GetDirectoryName(callEntryPoint.Location);

                // 設定を読み込む
                YCE01Utility.Timeout            = 10000;
                // Timeout, RetryCount and RetryInterval are plain static properties; setting them
                // before any serial work means every later reader sees 10000, 4 and 20.
                YCE01Utility.RetryCount         = 4;
                YCE01Utility.RetryInterval      = 20;
                // Loads the embedded DataWriteArea.xml into WriteAreaTable. A parse failure leaves
                // the table null without throwing, while a missing resource throws into the catch
                // below.
                YCE01Utility.CreateWriteAreaTable();



                List<string>    _edList           = new List<string>();
                List<int>       _modelList        = new List<int>();
                uint            errCode;

                #region オブジェクト作成
                // Dataオブジェクトの作成
                DataManager dataManager  = createDataManager( out errCode );
                YCE01Utility.SetDataManager(dataManager);


                // 接続ポート検出
                detectRadioPort();

                // detectRadioPort must run first, because it exits the process unless exactly one
                // radio is found and it stores the COM port.
                MainFrame mainFrame = new MainFrame();

                // Registered before Init so that YCE01Utility.SetStatusBarMessage can reach the
                // frame while it initialises; until this assignment that call does nothing.
                YCE01Utility.MainObject = mainFrame;

                // Init and Initialize are separate steps with their own messages: an Init failure
                // is reported with Dialog01_14 under the read-from-radio caption, an Initialize
                // failure with Dialog00_16 under the start caption.
                if( !mainFrame.Init() )
                {
                    MessageBox.Show(YCE01Resources.Dialog01_14, YCE01Resources.CaptionReadFromRadio,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    Environment.Exit(-1);
                }

                // メインフレーム初期処理
                if (!mainFrame.Initialize())
                {
                    MessageBox.Show(
                        YCE01Resources.Dialog00_16,
                        YCE01Resources.CaptionStart + YCE01Resources.CaptionStartModel,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                        );
                    Environment.Exit(-1);
                }
                #region アプリケーション処理
                // アプリケーション実行
                Application.Run(mainFrame);
                #endregion //アプリケーション処理
                #endregion //オブジェクト作成
            }
            catch(Exception ex) {
                // Any exception that escapes the steps above is shown with its full ToString text,
                // stack trace included, and then the process exits with -1.
                MessageBox.Show(ex.ToString(), YCE01Resources.CaptionStart + YCE01Resources.CaptionStartModel,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// シリアルポート検出処理
        /// </summary>
        private static void detectRadioPort() {
             // Collects each serial port WMI reports whose Caption starts with GX6500 or GX6000,
             // then exits the process unless exactly one of them carries the model number 6500 or
             // 6000; only then is a COM port stored.
             List<SerialRadioData> _SerialRadioDataList = new List<SerialRadioData>();
              ManagementClass mgnClass = new ManagementClass("Win32_SerialPort");
              foreach (ManagementObject obj in mgnClass.GetInstances())
              {
                  string comName = (string)obj.GetPropertyValue("DeviceID");
                  string str = (string)obj.GetPropertyValue("Caption");
                  // Caption can be null for some ports; such a port is passed over.
                  if ( str != null && (str.StartsWith("GX6500") || str.StartsWith("GX6000")) ){
                      SerialRadioData componentData = new SerialRadioData(); 
                      componentData.ComPort = comName;
                      componentData.Caption = str;
                      _SerialRadioDataList.Add(componentData);
                  }
              }

              int count;
              String comPort = String.Empty;
              if (_SerialRadioDataList.Count>0){
                  int i = 0;
                  SerialRadioData data = _SerialRadioDataList[0];
                  foreach(var result in _SerialRadioDataList){
                      data = result;
                      string strNumber = string.Empty;
                      // Takes the first run of digits in the caption, appending digits until a
                      // non-digit follows them. For "GX6500 (COM3)" the G and X are skipped, 6500
                      // is collected, and the space stops the loop, giving 6500.
                      foreach(var c in data.Caption){
                          bool re = char.IsNumber(c);
                          if ( !re && !String.IsNullOrEmpty(strNumber)){
                              break;
                          }
                          if (re){
                              strNumber += c;
                          }
                      }
                      // An empty or too long digit run fails to parse and leaves count at 0, so
                      // that caption is not counted; a caption starting GX65001 yields 65001 and
                      // is not counted either.
                      int.TryParse(strNumber, out count);
                      // comPort is overwritten on every pass, so it ends as the port of the last
                      // candidate in WMI's enumeration order.
                      comPort = data.ComPort;
                      if (count == 6500 || count == 6000){
                        ++i;
                      }
                  }
                  // Zero counted radios and more than one are both fatal, with Dialog00_17 and
                  // Dialog00_18 respectively; with exactly one the method falls through and stores
                  // comPort.
                  if (i == 0){
                      MessageBox.Show(
                          YCE01Resources.Dialog00_17,
                          YCE01Resources.CaptionStart + YCE01Resources.CaptionStartModel,
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Error
                          );
                      Environment.Exit(-1);
                  } else if (i>1){
                      MessageBox.Show(
                          YCE01Resources.Dialog00_18,
                          YCE01Resources.CaptionStart + YCE01Resources.CaptionStartModel,
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Error
                          );
                      Environment.Exit(-1);
                  }
              } else {
                  MessageBox.Show(
                        YCE01Resources.Dialog00_17,
                        YCE01Resources.CaptionStart + YCE01Resources.CaptionStartModel,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                        );
                  Environment.Exit(-1);
              }


              // The port is held only in YCE01Utility's static field, and
              // GetRegistoryData(COMPort) returns this string afterwards.
              YCE01Utility.SetRegistoryData( YCE01Utility.RegistoryDataType.COMPort, comPort );
        }

        /// <summary>
        /// データマネージャーオブジェクト作成処理
        /// </summary>
        /// <returns>データマネージャーオブジェクト</returns>
        private static DataManager createDataManager( out uint errCode ) {
            // errCode is always 0 and the DataManager constructor takes no arguments, so this
            // method cannot report a failure through its code.
            errCode = 0;

            return new DataManager( );
        }

        /// <summary>
        /// Pairs a WMI port's DeviceID with its Caption so the model number can be parsed from the
        /// caption after all ports have been listed.
        /// </summary>
        private class SerialRadioData{
            /// <summary>
            /// コンポート接続情報
            /// </summary>
            internal string ComPort { get; set; }
            /// <summary>
            /// デバイスマネージャ名
            /// </summary>
            internal string Caption { get; set; }
        }
    }
}

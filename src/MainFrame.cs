/*
 * Sends a binary image to a device over a serial link, in two runs of one BackgroundWorker, from a
 * small WinForms dialog. The constructor starts the first run with txCommand 0, which sends two
 * setup commands. If that run succeeds, RunWorkerCompleted enables Start, and Start runs the
 * worker again with txCommand 1 for the full sequence: mode, ID and sync commands, erase, blank
 * check, the image in chunks of at most 128 bytes, and a closing command. For each command the
 * worker thread blocks on _waitEvent, while the serial manager's handlers write the outcome to
 * _status and set the event. Init must create the serial manager before the first send, and a
 * failure, a cancel or a finished write closes the form.
 */
using System; 
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace GARDAREL
{
    /// <summary>プログラム転送のメインフォームです。</summary>
    public class MainFrame : System.Windows.Forms.Form
    {
        /// <summary>無線機へ書き込むデータサイズ</summary>
        private const int MAX_WRITE_SIZE = 128;
        /// <summary>メインメニューのコントロールの管理テーブル</summary>
        private readonly Dictionary<string, string> _MainControls;
        /// <summary>
        /// Designer-created controls; they stay null until InitializeComponent runs, so the
        /// constructor calls it before touching any of them.
        /// </summary>
        private System.Windows.Forms.StatusStrip statusStripStart;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelStartA;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBarA;
        private System.Windows.Forms.Button buttonMainFormStart;
        private System.Windows.Forms.Button buttonMainFormCancel;
        private System.Windows.Forms.Label labelMainFormText;
        private System.ComponentModel.BackgroundWorker backgroundWorkerProgramToRadio;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;

        /// <summary>ツリーで選択されているID</summary>
        internal int SelectedID { get; private set; }
        /// <summary>ツリーで選択されている子ID</summary>
        internal int SelectedSubID { get; private set; }

        /// <summary>ツリーの要素の下に表示させるコントロールのフォームの配列</summary>
        private readonly Dictionary<string, string[]> _SubControls = new Dictionary<string, string[]>();
        /// <summary>作椅済みのフォームのテーブル</summary>
        private Dictionary<string, Form> _CreateForm = new Dictionary<string, Form>();
        /// <summary>表示非表示を切り替えるコントロールの管理テーブル</summary>
        /// <remarks>キー：フォームのタイプ全名称 データ：表示非表示を切り替えるコントロール</remarks>
        private Dictionary<string, TreeNode> _VisibleChangeAbleTreeNode = new Dictionary<string, TreeNode>();
        /// <summary>表示しているフォーム</summary>
        private Form _DispForm;
        /// <summary>現在開いているファイルのフルパス</summary>
        private string _FilePath = string.Empty;
        /// <summary>回数設定ディレクトリに追加するサブノードのリスト</summary>
        private List<TreeNode> _MemoryBookSubNode = new List<TreeNode>();
        /// <summary>通信用クラスのインスタンスを格納します。</summary>
        private SerialManager _serialManager = null;
        /// <summary>受信状態としてMachine IDが入る変数</summary>
        private SerialManager.SendCommand _currentCommand;
        /// <summary>受信状態判定用</summary>
        private SerialStatus _status;
        /// <summary>シリアル通信の受信完了待合せイベント</summary>
        private ManualResetEvent _waitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Selects the worker's sequence: 0 runs the two setup commands started by the constructor,
        /// 1 runs the full write started by the Start button. RunWorkerCompleted also reads it to
        /// pick the follow-up.
        /// </summary>
        private int txCommand;
        /// <summary>
        /// Designer component container, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainFrame()
        {
            // Must run first, because the lines below set properties on controls that
            // InitializeComponent creates.
            InitializeComponent();
            txCommand = 0;  //N=0  E=1
            // Both buttons stay disabled until the setup run succeeds and RunWorkerCompleted
            // enables them.
            buttonMainFormStart.Enabled = false;
            buttonMainFormCancel.Enabled = false;

            this.Text = YCE01Resources.CaptionProgramToRadio;
            labelMainFormText.Text = YCE01Resources.CaptionInitialize;

            this.Text = YCE01Resources.CaptionStart + YCE01Resources.CaptionStartModel;

            _MainControls = new Dictionary<string, string>();

            if (backgroundWorkerProgramToRadio.IsBusy) backgroundWorkerProgramToRadio.CancelAsync();
            toolStripProgressBarA.Minimum = 0;
            // The bar's upper bound is the memory map size less 0x10000, the same value passed to
            // the worker below for every model except AIS.
            toolStripProgressBarA.Maximum = YCE01Utility.MemoryMapSize - 0x00010000;

            //AIS 458752
            if (YCE01Resources.CaptionStartModel == "AIS") toolStripProgressBarA.Maximum = 1024 * 448;

            // Progress reporting must be on before RunWorkerAsync, or ReportProgress in DoWork
            // throws; cancellation support lets FormClosing's CancelAsync set CancellationPending.
            backgroundWorkerProgramToRadio.WorkerReportsProgress = true;
            backgroundWorkerProgramToRadio.WorkerSupportsCancellation = true;

            if (YCE01Resources.CaptionStartModel == "AIS")
            {
                // 458752 is 448 × 1024, so for AIS the value passed to the worker equals the bar
                // maximum set above. DoWork uses it only for the final ReportProgress.
                backgroundWorkerProgramToRadio.RunWorkerAsync(458752);                              //0x00070000
            }
            else
            {
                backgroundWorkerProgramToRadio.RunWorkerAsync(YCE01Utility.MemoryMapSize - 0x00010000);     //Radio
            }
        }

        /// <summary>
        /// 情報を初期化します。
        /// </summary>
        /// <returns>成功時：true、失敗時：false</returns>
        internal bool Initialize()
        {
            // Redraws the form being shown before the created forms are removed and disposed
            // below.
            if (_DispForm != null)
            {
                _DispForm.Refresh();
            }

            // Each created form is taken out of this form's Controls before it is disposed, and
            // the table is emptied afterwards. Any later lookup therefore finds no entry rather
            // than a disposed form.
            foreach (string key in _CreateForm.Keys)
            {
                this.Controls.Remove(_CreateForm[key]);
                _CreateForm[key].Dispose();
            }
            _CreateForm.Clear();
            _DispForm = null;

            // データディレクトリにデフォルトデータを格納する
            DataManager _DataManager = YCE01Utility.GetDataManager();

            // The open file path and the window title go back to their start-up state; the method
            // always returns true.
            _FilePath = string.Empty;
            this.Text = YCE01Resources.CaptionStart + YCE01Resources.CaptionStartModel;

            return true;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <returns></returns>
        internal bool Init()
        {
            // Both handlers are attached before Start is called. The return value of Start is
            // passed on as the result of Init.
            _serialManager = new SerialManager();
            _serialManager.DataReceived += new SerialManager.ReceivedNotifyEventHandler(_serialManager_DataReceived);
            _serialManager.ReadReceived += new SerialManager.DataReadReceivedHandler(_serialManager_ReadReceived);
            return _serialManager.Start();
        }

        /// <summary>
        /// シリアルデータを受信したときの処理
        /// </summary>
        /// <param name="result"></param>
        void _serialManager_DataReceived(SerialManager.ReceiveResult result)
        {
            // Picks the reply checker by the command last sent. When no checker is registered for
            // it, _status and the event are left alone, so the waiting worker goes on until the
            // timeout.
            if (YCE01Utility.SerialResultTable.ContainsKey(_currentCommand))
            {
                SerialResultChecker checker = YCE01Utility.SerialResultTable[_currentCommand];
                var check = checker.Check(result);
                // A null check result changes nothing and leaves the event unset, so the worker
                // keeps waiting for a later reply or the timeout.
                if (check == null)
                {
                    return;
                }

                // true from the checker becomes Success and false becomes Error. Setting the event
                // afterwards releases wait() only once _status already holds the outcome.
                if(check.Value)
                {
                    _status = SerialStatus.Success;
                }
                else
                {
                    _status = SerialStatus.Error;
                }
                _waitEvent.Set();
            }
        }

        /// <summary>
        /// シリアルデータを受信したときの処理
        /// </summary>
        /// <param name="data"></param>
        /// <param name="position"></param>
        /// <param name="size"></param>
        void _serialManager_ReadReceived(byte[] data, int position, int size)
        {
            // A read reply counts as success without any check and releases the waiting worker at
            // once.
            _status = SerialStatus.Success;
            _waitEvent.Set();
        }

        /// <summary>
        /// ステータスバーにメッセージを設定
        /// </summary>
        /// <param name="message">メッセージ</param>
        internal void ShowStatusBar(string message)
        {
            toolStripStatusLabelStartA.Text = message;
        }

        /// <summary>
        /// 画面を更新する
        /// </summary>
        /// <param name="controlName">コントロール名</param>
        internal void UpdateDisplay(string controlName)
        {
            // Always shows the Status01 message, whatever controlName holds.
            YCE01Utility.SetStatusBarMessage(YCE01Resources.Status01);
        }

        /// <summary>
        /// 終了時の処理
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing (e);
        }

        private void buttonMainFormStart_Click(object sender, EventArgs e)
        {
            // Guards against a second run while one is active, since RunWorkerAsync on a busy
            // worker throws.
            if (backgroundWorkerProgramToRadio.IsBusy)
            {
                return;
            }

            // Switches the worker to the full write sequence; RunWorkerCompleted uses this value
            // to show the success message and then close.
            txCommand = 1;

            labelMainFormText.Text = YCE01Resources.CaptionStart00 + YCE01Utility.version + "\r" + YCE01Resources.CaptionStart01 + "\r\r" + YCE01Resources.Dialog01_03;

            buttonMainFormStart.Enabled = false;
            buttonMainFormCancel.Enabled = false;
            // The bar is reset for the write run; it uses the same maximum rules as the
            // constructor.
            toolStripProgressBarA.Minimum = 0;
            toolStripProgressBarA.Maximum = YCE01Utility.MemoryMapSize - 0x00010000;
            
            if (YCE01Resources.CaptionStartModel == "AIS") toolStripProgressBarA.Maximum = 1024 * 448;

            backgroundWorkerProgramToRadio.WorkerReportsProgress = true;
            backgroundWorkerProgramToRadio.WorkerSupportsCancellation = true;

            // Only the Radio model gets the map size less 0x10000. Any other model gets 458752
            // (0x70000), which matches the bar maximum only for AIS.
            if (YCE01Resources.CaptionStartModel == "Radio")
            {                
                backgroundWorkerProgramToRadio.RunWorkerAsync(YCE01Utility.MemoryMapSize - 0x00010000);     //Radio
            }
            else
            {
                backgroundWorkerProgramToRadio.RunWorkerAsync(458752);                                    //AIS 
            }
        }

        private void buttonMainFormCancel_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosing, which asks a running worker to cancel and closes the
            // serial manager.
            Close();
        }

        /// <summary>
        /// Runs on a worker thread. Each step sends one command and maps its outcome: Cancel sets
        /// e.Cancel; Error puts Dialog00_04 in e.Result; Processing, meaning no reply arrived
        /// within the retries, puts Dialog00_12 in e.Result. A run that reaches the end leaves
        /// Result null, and RunWorkerCompleted treats that as success.
        /// </summary>
        private void backgroundWorkerProgramToRadio_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            e.Result = null;

            // Unboxing the argument happens outside the try, so a wrong argument type reaches
            // RunWorkerCompleted as e.Error.
            int max = (int)e.Argument;

            int RetryInterval = YCE01Utility.RetryInterval;
            
            try
            {

            if (txCommand == 0)
            {
                // The setup run waits 500 ms before its first send. If Init has not created the
                // serial manager by then, the call throws and the catch path ends the run.
                System.Threading.Thread.Sleep(500);        //N
                _waitEvent.Reset();
                _currentCommand = SerialManager.SendCommand.FlashSelect;

                SerialStatus flg = sendSerial(SerialManager.SendCommand.FlashSelect);
                if (flg == SerialStatus.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (flg == SerialStatus.Error)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                    return;
                }
                else if (flg == SerialStatus.Processing)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                    return;
                }

                // Each pause between commands is RetryInterval milliseconds, from YCE01Utility.
                System.Threading.Thread.Sleep(RetryInterval);        //N

                _status = SerialStatus.Processing;
                _waitEvent.Reset();
                _currentCommand = SerialManager.SendCommand.Cvrrq;

                flg = sendSerial(SerialManager.SendCommand.Cvrrq);
                if (flg == SerialStatus.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (flg == SerialStatus.Error)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                    return;
                }
                else if (flg == SerialStatus.Processing)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                    return;
                }

            }
            else
            {

                _status = SerialStatus.Processing;
                _waitEvent.Reset();
                _currentCommand = SerialManager.SendCommand.CommandNr;

                SerialStatus flg = sendSerial(SerialManager.SendCommand.CommandNr);
                if (flg == SerialStatus.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (flg == SerialStatus.Error)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                    return;
                }
                else if (flg == SerialStatus.Processing)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                    return;
                }

                System.Threading.Thread.Sleep(RetryInterval);        //N

                _status = SerialStatus.Processing;
                _waitEvent.Reset();
                _currentCommand = SerialManager.SendCommand.FlashID;

                flg = sendSerial(SerialManager.SendCommand.FlashID);
                if (flg == SerialStatus.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (flg == SerialStatus.Error)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                    return;
                }
                else if (flg == SerialStatus.Processing)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                    return;
                }

                // A pause of fifty retry intervals; with a RetryInterval of 100 ms that is 5
                // seconds.
                System.Threading.Thread.Sleep(RetryInterval * 50);        //N

                _status = SerialStatus.Processing;
                _waitEvent.Reset();
                _currentCommand = SerialManager.SendCommand.CommandMd;

                flg = sendSerial(SerialManager.SendCommand.CommandMd);
                if (flg == SerialStatus.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (flg == SerialStatus.Error)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                    return;
                }
                else if (flg == SerialStatus.Processing)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                    return;
                }

                System.Threading.Thread.Sleep(RetryInterval);        //N


                _status = SerialStatus.Processing;
                _waitEvent.Reset();
                _currentCommand = SerialManager.SendCommand.Sync;

                flg = sendSerial(SerialManager.SendCommand.Sync);
                if (flg == SerialStatus.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (flg == SerialStatus.Error)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                    return;
                }
                else if (flg == SerialStatus.Processing)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                    return;
                }

                System.Threading.Thread.Sleep(RetryInterval);        //N

                _status = SerialStatus.Processing;
                _waitEvent.Reset();
                _currentCommand = SerialManager.SendCommand.Sync;

                flg = sendSerial(SerialManager.SendCommand.Sync);
                if (flg == SerialStatus.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (flg == SerialStatus.Error)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                    return;
                }
                else if (flg == SerialStatus.Processing)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                    return;
                }

                System.Threading.Thread.Sleep(RetryInterval);        //N

                _status = SerialStatus.Processing;
                _waitEvent.Reset();
                _currentCommand = SerialManager.SendCommand.FlashErase;

                flg = sendSerial(SerialManager.SendCommand.FlashErase);
                if (flg == SerialStatus.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (flg == SerialStatus.Error)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                    return;
                }
                else if (flg == SerialStatus.Processing)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                    return;
                }

                System.Threading.Thread.Sleep(RetryInterval);        //N

                _status = SerialStatus.Processing;
                _waitEvent.Reset();
                _currentCommand = SerialManager.SendCommand.CheckBlank;

                flg = sendSerial(SerialManager.SendCommand.CheckBlank);
                if (flg == SerialStatus.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (flg == SerialStatus.Error)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                    return;
                }
                else if (flg == SerialStatus.Processing)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                    return;
                }

                // The image bytes come from the shared data manager's BinaryData.
                DataManager DataManager = YCE01Utility.GetDataManager();

                // Each write area is sent in slices of MAX_WRITE_SIZE bytes. For example, an area
                // of 300 bytes gives chunks at offsets 0, 128 and 256, the last one 44 bytes long.
                foreach (WriteArea pair in YCE01Utility.WriteAreaTable)
                {
                    int end = pair.Position + pair.Size;

                    // Progress is the offset inside the current area, so it restarts at 0 for each
                    // area. The bar only moves forward, because ProgressChanged never lowers it.
                    for (int position = pair.Position; position < end; position += MAX_WRITE_SIZE)
                    {
                        // プログレスバーを進捗状況に合致させる
                        worker.ReportProgress(position - pair.Position);
                        int qmax = MAX_WRITE_SIZE;

                        // Clips the last chunk to the area's end: with end at 300 and position at
                        // 256, qmax becomes 44.
                        if (position + MAX_WRITE_SIZE > end)
                        {
                            qmax = end - position;
                        }

                        byte[] data = new byte[qmax];
                        // BinaryData is indexed by the offset from the first area's position, the
                        // address the image starts at, not by the position sent to the device.
                        Array.Copy(DataManager.BinaryData, position - YCE01Utility.WriteAreaTable[0].Position, data, 0, qmax);

                        // n counts failed attempts at this chunk and decides when to give up after
                        // RetryCount tries.
                        int n = 0;
                        while (true)
                        {
                            // A chunk whose bytes are all 0xFF breaks out before anything is sent,
                            // so no command goes out for it.
                            int r = 0;
                            for (int i = 0; i < qmax; i++)
                            {
                                if (data[i] != 0xff)
                                {
                                    r = 1;
                                    break;
                                }
                            }

                            if (r == 0) { break; }

                            // Each write attempt is preceded by a status poll that must succeed; a
                            // failed poll ends the run at once, without the chunk retry below.
                            flg = sendCheckStatusSerial();
                            if (flg == SerialStatus.Cancel)
                            {
                                e.Cancel = true;
                                return;
                            }
                            else if (flg == SerialStatus.Error)
                            {
                                e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                                return;
                            }
                            else if (flg == SerialStatus.Processing)
                            {
                                e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                                return;
                            }

                            if (YCE01Resources.CaptionStartModel == "Radio")
                            {
                                System.Threading.Thread.Sleep(RetryInterval);        //N
                            }


                            _status = SerialStatus.Processing;
                            _waitEvent.Reset();
                            _currentCommand = SerialManager.SendCommand.WriteMemory;
                            // The length is passed as a byte, which holds because qmax is at most
                            // 128. When SendSerial returns false, wait() is skipped and _status
                            // stays Processing unless a reply set it.
                            if (_serialManager.SendSerial(_currentCommand, position, (byte)qmax, data))
                            {
                                if (wait() == SerialStatus.Cancel)
                                {
                                    e.Cancel = true;
                                    return;
                                }
                            }


                            // wait() returns Success after a timeout as well, so the outcome comes
                            // only from _status, which the receive handler sets.
                            if (_status == SerialStatus.Success)
                            {
                                break;
                            }

                            ++n;
                            if (n < YCE01Utility.RetryCount)
                            {
                                continue;
                            }
                            else
                            {
                                // After RetryCount failed tries the message depends on the last
                                // state: still Processing means no reply at all (Dialog00_12);
                                // otherwise the device answered with an error (Dialog00_04).
                                if (_status == SerialStatus.Processing)
                                {
                                    e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                                }
                                else
                                {
                                    e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                                }
                                return;
                            }
                        }
                    }
                }

                // Fills the bar to the run's maximum even when blank chunks were skipped.
                worker.ReportProgress(max);
                System.Threading.Thread.Sleep(RetryInterval * 50);        //N

                _status = SerialStatus.Processing;
                _waitEvent.Reset();
                _currentCommand = SerialManager.SendCommand.CommandMdr;

                flg = sendSerial(SerialManager.SendCommand.CommandMdr);
                if (flg == SerialStatus.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (flg == SerialStatus.Error)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_04, _currentCommand);
                    return;
                }
                else if (flg == SerialStatus.Processing)
                {
                    e.Result = string.Format(YCE01Resources.Dialog00_12, _currentCommand);
                    return;
                }
            }
            }
            catch
            {
            
                // Any exception ends the run with Dialog01_22. When the serial manager was never
                // created, that is, when Init had not run, the message is shown here, because
                // e.Cancel sends RunWorkerCompleted down the Cancel branch, which shows nothing.
                // Otherwise RunWorkerCompleted shows it from Result.
                e.Result = YCE01Resources.Dialog01_22;
                if(_serialManager == null)
                {
                    e.Cancel = true;
                    MessageBox.Show(YCE01Resources.Dialog01_22, YCE01Resources.CaptionProgramToRadio, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                
            }
        }

        /// <summary>
        /// Blocks until a receive handler sets _waitEvent or Timeout milliseconds pass. Success
        /// here means only that the wait was not cancelled; callers read _status for the device's
        /// answer.
        /// </summary>
        private SerialStatus wait()
        {
            // タイムアウトか、送信完了まで待機する
            _waitEvent.WaitOne(YCE01Utility.Timeout, false);
            // CancellationPending is checked only after the wait returns, so a cancel takes effect
            // up to one Timeout late.
            if (backgroundWorkerProgramToRadio.CancellationPending == true)
            {
                return SerialStatus.Cancel;
            }
            else
            {
                return SerialStatus.Success;
            }
        }

        /// <summary>
        /// Sends one command, retrying until a reply marks Success. Because of the do-while it
        /// makes at least one attempt even when RetryCount is 0 or less. It returns the last
        /// _status: Processing if no reply ever came, Error if the checker rejected one.
        /// </summary>
        private SerialStatus sendSerial(SerialManager.SendCommand serialCommand)
        {
            int n = 0;
            _status = SerialStatus.Processing;
            _currentCommand = serialCommand;
            do
            {
                // The event is reset before each send so that a signal left over from an earlier
                // reply cannot end this wait early.
                _waitEvent.Reset();
                if (_serialManager.SendSerial(serialCommand))
                {
                    if (wait() == SerialStatus.Cancel)
                    {
                        return SerialStatus.Cancel;
                    }
                }

                if (_status == SerialStatus.Success)
                {
                    return SerialStatus.Success;
                }

                ++n;
            } while (n < YCE01Utility.RetryCount);

            return _status;
        }

        /// <summary>
        /// Polls the device status until it reports Success. Any reply, good or bad, is answered
        /// with RepOK. It returns Cancel as soon as cancellation is pending, or the last _status
        /// after RetryCount rounds.
        /// </summary>
        private SerialStatus sendCheckStatusSerial()
        {
            int RetryInterval = YCE01Utility.RetryInterval;

            int n = 0;

            // Every poll sequence starts with a pause of one retry interval.
            System.Threading.Thread.Sleep(RetryInterval);        //GX      

            _status = SerialStatus.Processing;
            _currentCommand = SerialManager.SendCommand.CheckStatus;
            do
            {
                _waitEvent.Reset();

                if (_serialManager.SendSerial(_currentCommand))
                {
                    if (wait() == SerialStatus.Cancel)
                    {
                        return SerialStatus.Cancel;
                    }
                }

                // RepOK is sent only when a reply arrived, that is when _status has left
                // Processing, whether it shows success or error.
                if (_status != SerialStatus.Processing)
                {
                    _serialManager.SendSerial(SerialManager.SendCommand.RepOK);
                }

                if (_status == SerialStatus.Success)
                {
                    return SerialStatus.Success;
                }

                // For Radio the pause doubles after each failed round; with a RetryInterval of 100
                // ms the pauses are 200, 400, 800 ms and so on. Other models keep a fixed pause.
                if (YCE01Resources.CaptionStartModel == "Radio")  //N
                    RetryInterval += RetryInterval;


                System.Threading.Thread.Sleep(RetryInterval);        //GX        //N
              

                ++n;

                // Cancellation is also checked after the pause, so a close request ends the
                // polling without waiting out every retry.
                if (backgroundWorkerProgramToRadio.CancellationPending == true)
                {
                    return SerialStatus.Cancel;
                }
            } while (n < YCE01Utility.RetryCount);

            return _status;
        }

        /// <summary>
        /// Reads size bytes at position. Each attempt first needs a successful status poll, and a
        /// failed poll is returned at once without a retry. The same RepOK rule and RetryCount
        /// limit as the status poll apply.
        /// </summary>
        private SerialStatus sendReadSerial(int position, byte size)
        {
            int n = 0;
            do
            {
                SerialStatus ret = sendCheckStatusSerial();
                if (ret != SerialStatus.Success)
                {
                    return ret;
                }

                _status = SerialStatus.Processing;
                _waitEvent.Reset();
                _currentCommand = SerialManager.SendCommand.ReadMemory;
                if (_serialManager.SendSerial(_currentCommand, position, size))
                {
                    if (wait() == SerialStatus.Cancel)
                    {
                        return SerialStatus.Cancel;
                    }
                }

                if (_status != SerialStatus.Processing)
                {//0x55ACKでCommand処理中を通知することがあるため
                    _serialManager.SendSerial(SerialManager.SendCommand.RepOK);
                }

                if (_status == SerialStatus.Success)
                {
                    return SerialStatus.Success;
                }

                ++n;
            } while (n < YCE01Utility.RetryCount);

            return _status;
        }

        private void backgroundWorkerProgramToRadio_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The bar only grows: a lower value, reported when the next write area restarts from
            // offset 0, is ignored.
            if (toolStripProgressBarA.Value < e.ProgressPercentage)
            {
                toolStripProgressBarA.Value = e.ProgressPercentage;
            }
        }

        private void backgroundWorkerProgramToRadio_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Cancelled is tested first because reading Result on a cancelled run throws
            // InvalidOperationException.
            if (e.Cancelled)
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            else if (e.Result != null)
            {
                DialogResult = System.Windows.Forms.DialogResult.Abort;
                string message = (string)e.Result;
                MessageBox.Show(message, YCE01Resources.CaptionProgramToRadio, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (e.Error != null)
            {
                DialogResult = System.Windows.Forms.DialogResult.Abort;
                MessageBox.Show(YCE01Resources.Dialog01_22, YCE01Resources.CaptionProgramToRadio, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;

                // Only the write run reports completion to the user; a successful setup run falls
                // through to the block below.
                if (txCommand == 1) {
                    labelMainFormText.Text = YCE01Resources.Dialog01_05;
                    MessageBox.Show(YCE01Resources.Dialog00_01, YCE01Resources.CaptionProgramToRadio, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            // A successful setup run keeps the form open and enables Start for the write. Every
            // other outcome closes the form, including a successful write.
            if (DialogResult == System.Windows.Forms.DialogResult.OK && txCommand == 0)
            {
                labelMainFormText.Text = YCE01Resources.CaptionStart00 + YCE01Utility.version + "\r" + YCE01Resources.CaptionStart01 + "\r\r" + YCE01Resources.Dialog01_02;

                buttonMainFormStart.Enabled = true;
                buttonMainFormCancel.Enabled = true;

                buttonMainFormStart.UseMnemonic = true;
                buttonMainFormCancel.UseMnemonic = true;

                // The ampersand, with UseMnemonic on, makes the following letter the button's
                // access key.
                buttonMainFormStart.Text = "&Start";
                buttonMainFormCancel.Text = "&Cancel";
                this.ActiveControl = buttonMainFormStart;
            }
            else
            {
                Close();
            }
        }

        private void MainFrame_Load(object sender, EventArgs e)
        {

        }

        private void MainFrame_FormClosing(object sender, FormClosingEventArgs e)
        {
            // CancelAsync only sets CancellationPending; the worker sees it in wait() or in the
            // status-poll loop and then stops.
            if (backgroundWorkerProgramToRadio.IsBusy)
            {
                backgroundWorkerProgramToRadio.CancelAsync();
            }

            // The serial manager is null when Init never ran, hence the check before closing it.
            if (_serialManager != null)
            {
                _serialManager.Close();
            }
        }

        /// <summary>
        /// Standard designer disposal: releases the component container only when disposing, then
        /// lets the base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, wires the three worker events, the button clicks and FormClosing,
        /// and sets the Cancel button as CancelButton, so Escape clicks it and it carries a Cancel
        /// dialog result.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFrame));
            this.statusStripStart = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelStartA = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBarA = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.buttonMainFormStart = new System.Windows.Forms.Button();
            this.buttonMainFormCancel = new System.Windows.Forms.Button();
            this.labelMainFormText = new System.Windows.Forms.Label();
            this.backgroundWorkerProgramToRadio = new System.ComponentModel.BackgroundWorker();
            this.statusStripStart.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStripStart
            // 
            this.statusStripStart.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusStripStart.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelStartA,
            this.toolStripProgressBarA,
            this.toolStripStatusLabel1});
            this.statusStripStart.Location = new System.Drawing.Point(0, 125);
            this.statusStripStart.Name = "statusStripStart";
            this.statusStripStart.Padding = new System.Windows.Forms.Padding(1, 0, 16, 0);
            this.statusStripStart.Size = new System.Drawing.Size(387, 22);
            this.statusStripStart.SizingGrip = false;
            this.statusStripStart.TabIndex = 2;
            this.statusStripStart.Text = "statusStrip1";
            // 
            // toolStripStatusLabelStartA
            // 
            this.toolStripStatusLabelStartA.Margin = new System.Windows.Forms.Padding(6, 3, 0, 2);
            this.toolStripStatusLabelStartA.Name = "toolStripStatusLabelStartA";
            this.toolStripStatusLabelStartA.Size = new System.Drawing.Size(129, 17);
            this.toolStripStatusLabelStartA.Text = "FenvaVo Co., Ltd.";
            // 
            // toolStripProgressBarA
            // 
            this.toolStripProgressBarA.Name = "toolStripProgressBarA";
            this.toolStripProgressBarA.Size = new System.Drawing.Size(240, 16);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(125, 17);
            this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
            // 
            // buttonMainFormStart
            // 
            this.buttonMainFormStart.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonMainFormStart.Location = new System.Drawing.Point(220, 94);
            this.buttonMainFormStart.Name = "buttonMainFormStart";
            this.buttonMainFormStart.Size = new System.Drawing.Size(75, 24);
            this.buttonMainFormStart.TabIndex = 3;
            this.buttonMainFormStart.Text = "Start";
            this.buttonMainFormStart.UseVisualStyleBackColor = true;
            this.buttonMainFormStart.Click += new System.EventHandler(this.buttonMainFormStart_Click);
            // 
            // buttonMainFormCancel
            // 
            this.buttonMainFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonMainFormCancel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonMainFormCancel.Location = new System.Drawing.Point(302, 94);
            this.buttonMainFormCancel.Name = "buttonMainFormCancel";
            this.buttonMainFormCancel.Size = new System.Drawing.Size(75, 24);
            this.buttonMainFormCancel.TabIndex = 4;
            this.buttonMainFormCancel.Text = "Cancel";
            this.buttonMainFormCancel.UseVisualStyleBackColor = true;
            this.buttonMainFormCancel.Click += new System.EventHandler(this.buttonMainFormCancel_Click);
            // 
            // labelMainFormText
            // 
            this.labelMainFormText.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.labelMainFormText.Location = new System.Drawing.Point(12, 10);
            this.labelMainFormText.Name = "labelMainFormText";
            this.labelMainFormText.Size = new System.Drawing.Size(365, 78);
            this.labelMainFormText.TabIndex = 5;
            // 
            // backgroundWorkerProgramToRadio
            // 
            this.backgroundWorkerProgramToRadio.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerProgramToRadio_DoWork);
            this.backgroundWorkerProgramToRadio.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerProgramToRadio_ProgressChanged);
            this.backgroundWorkerProgramToRadio.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerProgramToRadio_RunWorkerCompleted);
            // 
            // MainFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonMainFormCancel;
            this.ClientSize = new System.Drawing.Size(387, 147);
            this.Controls.Add(this.labelMainFormText);
            this.Controls.Add(this.buttonMainFormCancel);
            this.Controls.Add(this.buttonMainFormStart);
            this.Controls.Add(this.statusStripStart);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(393, 175);
            this.Name = "MainFrame";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainFrame_FormClosing);
            this.Load += new System.EventHandler(this.MainFrame_Load);
            this.statusStripStart.ResumeLayout(false);
            this.statusStripStart.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}

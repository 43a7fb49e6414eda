using System;
using System.Collections.Generic;

namespace GARDAREL {
    /// <summary>
    /// シリアル通信のステータスを表す
    /// </summary>
    internal enum SerialStatus : int {
        Processing = 0, //処理中
        Reading,        //読み込み中
        Success,        //成功
        Error,          //失敗（エラー）
        Cancel,         //処理がキャンセル
        Overflow        //バッファオーバーフロー
    }


    /// <summary>
    /// 正常終了・異常終了の結果を判定するクラス
    /// </summary>
    internal class SerialResultChecker {
        /// <summary>
        /// Lists are kept by reference, not copied. Success is checked before Error, so a code in
        /// both lists counts as success.
        /// </summary>
        private List<SerialManager.ReceiveResult>  Success;
        private List<SerialManager.ReceiveResult>  Error;

        internal SerialResultChecker( List<SerialManager.ReceiveResult> success, List<SerialManager.ReceiveResult> error ) {
            Success = success;
            Error   = error;
        }

        /// <summary>
        /// 判定メソッド
        /// </summary>
        /// <returns>
        /// true  : 正常終了と確認<br />
        /// false : 異常終了と確認<br />
        /// null  : どちらでもない<br />
        /// </returns>
        internal bool? Check( SerialManager.ReceiveResult result ) {
            if( Success.Contains( result ) )
                return true;
            if( Error.Contains( result ) )
                return false;
            // null means the reply neither confirms nor fails the command, and the caller decides
            // whether to keep waiting.
            return null;
        }
    }
}

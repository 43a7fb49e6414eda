namespace GARDAREL
{
	/// <summary>
	/// ===  XMLファイルの 指定受信データ部の書込み位置とサイズクラス  ===
	/// </summary>
	internal class WriteArea
	{
		/// <summary>
		/// Holds one write span of received data: Position is where it starts and Size is how many
		/// units it covers; both default to zero.
		/// </summary>
		public WriteArea()
		{
		}

		/* ================== 内部プロパティ定義==================== */

		/// <summary>
		/// ---  書込み位置をセットします  ---
		/// </summary>
		internal int Position{
			get{return this.bPosition;}
			set{this.bPosition = value;}
		}
		//◇↑に対応したローカル変数◇
		private int bPosition;

		/// <summary>
		/// ---  書込みサイズをセットします  ---
		/// </summary>
		internal int Size{
			get{return this.bSize;}
			set{this.bSize = value;}
		}
		//◇↑に対応したローカル変数◇
		private int bSize;
	}
}

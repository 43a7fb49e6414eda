namespace GARDAREL
{
	/// <summary>
	/// =======  原因が一意でない 例外クラス  =========
	/// </summary>
	internal class YCE01Exception : System.Exception
	{
		/// <summary>
		/// ---  コンストラクタ 1  ---
		/// </summary>
		internal YCE01Exception( string message )
			: base(message) 
		{
		}
	}
}

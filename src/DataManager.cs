/*
 * Reads an embedded text resource line by line into Firmware, then calls FirmConvert and
 * createMemoryMapTable. The BinaryData and Firmware getters hand out the arrays themselves, so
 * callers can change the instance's contents.
 */
using System.IO;
using System.Reflection;
using System.Text;

namespace GARDAREL
{
	internal partial class DataManager
	{
		private byte[] _BinaryData;
		private string[] _Firmware;

		/// <summary>
		/// Loads the embedded firmware image into BinaryData and builds the field table.
		/// </summary>
		internal DataManager()
		{
			_BinaryData = new byte[YCE01Utility.MemoryMapSize];
			// Firmware holds at most 0xffff lines; any entries past the end of the resource stay
			// null.
			_Firmware = new string[0xffff];

			Assembly cep = Assembly.GetExecutingAssembly();
			// If no resource has this exact name, GetManifestResourceStream returns null and the
			// StreamReader constructor throws.
			using (StreamReader sr = new StreamReader(cep.GetManifestResourceStream("GARDAREL.DataManager.Firmware.mot"), Encoding.GetEncoding("utf-8")))
			{
				for (int i = 0; i < _Firmware.Length && !sr.EndOfStream; i++)
				{
					_Firmware[i] = sr.ReadLine();
				}
			}

			// Both calls run only after every line has been read into Firmware.
			FirmConvert();
			createMemoryMapTable();
		}

		private int _CurrentModel;
		internal int CurrentModel {
			get { return _CurrentModel; }
			set { _CurrentModel = value; }
		}

		private string _CurrentDestination;
		internal string CurrentDestination {
			get { return _CurrentDestination; }
			set { _CurrentDestination = value; }
		}

		private bool _Edited;
		internal bool Edited {
			get { return _Edited; }
			set { _Edited = value; }
		}

		internal byte[] BinaryData {
			get { return _BinaryData; }
		}

		internal string[] Firmware {
			get { return _Firmware; }
		}
	}
}

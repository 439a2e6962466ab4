using System;
using System.Xml.Serialization;

namespace SelvaVio.Upgrade.Data
{
	/// <summary>
	/// パラメータ 1件分
	/// </summary>
	public class ParamaeterPair
	{
		/// <summary>
		/// インデックス(変数配列 $DirtParam1[0] の 「0」の部分)
		/// </summary>
		private int _index;
		/// <summary>
		/// The element names "index" and "value" fix the stored XML format, so renaming them stops
		/// existing files from loading.
		/// </summary>
		[XmlElement("index")]
		public int Index
		{
			get { return _index; }
			set { _index = value; }
		}

		/// <summary>
		/// 内容
		/// </summary>
		private string _value;
		/// <summary>
		/// A null value writes no element, and reading it back leaves null.
		/// </summary>
		[XmlElement("value")]
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ParamaeterPair()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="index">インデックス</param>
		/// <param name="value">値</param>
		public ParamaeterPair(int index, string value)
		{
			_index = index;
			_value = value;
		}

	}
}

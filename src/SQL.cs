/*
 * Holds dialect-dependent SQL fragments that other code splices into statements.
 * CADO.OpenConnection fills them through Init, and they are null until then.
 */
using System.Resources;
using System.Windows.Forms;

namespace LorveVan {
	public struct SQL {
		public static string As;
		public static string Offline;
		public static string RowID;
		public static string Global;
		public static string Language;
		public static string Len;
		public static string Date;

		/// <summary>
		/// Oracle gets bare names, a space in place of AS, and LENGTH and DATE, while other engines
		/// get bracketed names, LEN and DATETIME.
		/// </summary>
		internal static void Init(bool bOracle)
		{
			if (bOracle)
			{
				As = " ";
				Offline = "OfflineSeit";
				RowID = "ReiheID";
				Global = "Global";
				Language = "Language";
				Len = "LENGTH";
				Date = "DATE";
			}
			else
			{
				As = " AS ";
				Offline = "Offline";
				RowID = "RowID";
				Global = "[Global]";
				Language = "[Language]";
				Len = "LEN";
				Date = "DATETIME";
			}
		}
	}
}

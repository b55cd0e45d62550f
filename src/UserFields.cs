/*
 * Rebuilds the numbered User columns of one destination table. Replicate drops every existing
 * User-plus-number column, reads a '|'-separated field definition from the source Cfg table, and
 * then adds User1 to UserN with SQL types chosen per entry. mTableName and mUserFields are reset
 * on each call.
 */
using System;
using System.Collections;
using System.Data.OleDb;

namespace LorveVan
{
	/// <summary>
	/// Summary description for UserFields.
	/// </summary>
	public class UserFields
	{
		/// <summary>
		/// Numeric codes 0 to 7, taken from the first character of each definition entry.
		/// </summary>
		public enum UFType
		{
			Text=0,
			Number,
			Set,
			Comb,
			Boolean,
			Date,
			Mitarbeiter,
			File
		}
		private class UserField
		{
			public int ID;
			public UFType Type;
			/// <summary>
			/// InitFields fills only Type.
			/// </summary>
			public byte Size;
		}

		private CADO mDstDS;
		private CADO mSrcDS;
		private ArrayList mUserFields;
		private string mTableName;
		
		public UserFields(CADO SrcDS,CADO DstDS)
		{
			mSrcDS=SrcDS;
			mDstDS=DstDS;

			mUserFields=new ArrayList();
		}
		
		public bool Replicate(string TableName,string CfgName)
		{
			mTableName=TableName;
			
			ClearTable();
			
			InitFields(CfgName);

			AlterTable();

			return true;
		}

		private void InitFields (string sCfgName)
		{
			mUserFields.Clear();
			string sql="SELECT Txt FROM Cfg WHERE Name = "+mSrcDS.SQLCharValue(sCfgName);
			object ret;
			ret=mSrcDS.FetchValue(sql);

			// If no Cfg row is found no columns are added, and because ClearTable has already run
			// the table is left without User columns.
			if (ret!=null)
			{
				string[] sAr=ret.ToString().Split('|');
				UserField uf;

				foreach(string s in sAr)
				{
					if (s.Length>0)
					{
						uf=new UserField();
						// Only the first character is used: "3abc" becomes "3", which is Comb.
						// Empty entries, e.g. from a trailing '|', are skipped.
						uf.Type=(UFType)int.Parse(s.Remove(1,s.Length-1));
						mUserFields.Add(uf);
					}
				}
			}

		}

		private void ClearTable()
		{
			//Alte Userfelder löschen
			OleDbDataReader r;
			
			string sql="SELECT * FROM "+mTableName;
			mDstDS.OpenResultset(sql,out r);

			sql=TKLib.ConcatFieldNames(r,false);

			r.Close();
			string[] fl=sql.Split(',');

			foreach(string f in fl)
			{
				sql=f.ToUpper();
				
				// Comparison is in upper case: "USER12" leaves "12", which is numeric, so User12
				// is dropped; "USERNAME" leaves "NAME" and is kept.
				if(sql.IndexOf("USER")==0)
				{
					sql=sql.Remove(0,4);

					if(TKLib.IsNumeric(sql))
					{
						//z.B.: ALTER TABLE Mitarbeiter DROP COLUMN User2
						sql="ALTER TABLE "+mTableName+" DROP COLUMN User"+sql;
						// Each drop runs on its own, outside any transaction.
						mDstDS.Execute(sql);
					}
				}
			}
		
		}

		private void AlterTable()
		{			
			for(int i=0;i<mUserFields.Count;i++)
			{
				//z.B.: ALTER TABLE Mitarbeiter ADD User2 VARCHAR(255)
				int field=i+1;
				string sql="ALTER TABLE "+mTableName+" ADD User"+field+" "+DstSQLUserFieldTyp(((UserField)mUserFields[i]).Type);
				mDstDS.Execute(sql);
			}
		}

		private string DstSQLUserFieldTyp(UFType uftype)
		{
			// Oracle gets DATE and other providers get DATETIME; Text, Set, Comb, Mitarbeiter and
			// File all fall through to VARCHAR(255).
			string dt= (mDstDS.Connection.Provider=="MSDAORA.1")?"DATE":"DATETIME";
			switch(uftype)
			{
				case UFType.Number:
					return "FLOAT";
				case UFType.Boolean:
					return "SMALLINT";
				case UFType.Date:
					return dt;
				default:
					return "VARCHAR(255)";
			}
		}
	}
}

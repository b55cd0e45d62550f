/*
 * Copies a fixed list of tables from a source database to a destination database through CADO
 * wrappers and logs progress into a TextBox. Replicate first rebuilds the user-defined columns,
 * then deletes destination rows in reverse list order and inserts source rows in list order. Each
 * table gets its own transaction on a connection that is opened and then closed again. The first
 * failure stops the run and returns false, and tables handled before it stay committed. Column
 * names are translated when exactly one side uses the MSDAORA.1 provider.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Windows.Forms;

namespace LorveVan
{
	/// <summary>
	/// Summary description for ReplicateDb.
	/// </summary>
	public class ReplicateDb
	{

		/// <summary>
		/// Per-table settings: AddSQL is appended to the SELECT, DelSQL to the DELETE, and the
		/// constraint is dropped and then re-added around the work.
		/// </summary>
		private class ReplicateTable
		{
			public String Name;
			public String AddSQL;
			public String DelSQL;
			public String ConstraintName;
			public String ConstraintBez;
		}
		private CADO mDstDS;
		/// <summary>
		/// Null until SelectTables fills it inside Replicate.
		/// </summary>
		private ArrayList mTables;
		private CADO mSrcDS;
		private TextBox mTextBox;

		public ReplicateDb(CADO SrcDS,CADO DstDS,TextBox textbox)
		{
			mSrcDS=SrcDS;
			mDstDS=DstDS;
			mTextBox=textbox;
		}

		/// <summary>
		/// Parts that are not passed stay null, and a null string concatenates as empty, so the SQL
		/// gets no suffix.
		/// </summary>
		private void AddTable(string Name)
		{
			ReplicateTable t=new ReplicateTable();
			t.Name=Name;
			mTables.Add(t);
		}
		private void AddTable(string Name,string AddSQL)
		{
			ReplicateTable t=new ReplicateTable();
			t.Name=Name;
			t.AddSQL=AddSQL;
			mTables.Add(t);
		}
		private void AddTable(string Name,string AddSQL,string DelSQL)
		{
			ReplicateTable t=new ReplicateTable();
			t.Name=Name;
			t.AddSQL=AddSQL;
			t.DelSQL=DelSQL;
			mTables.Add(t);
		}
		private void AddTable(string Name,string AddSQL,string DelSQL,string ConstraintName,string ConstraintBez)
		{
			ReplicateTable t=new ReplicateTable();
			t.Name=Name;
			t.AddSQL=AddSQL;
			t.DelSQL=DelSQL;
			t.ConstraintName=ConstraintName;
			t.ConstraintBez=ConstraintBez;
			mTables.Add(t);
		}
		private void SelectTables()
		{
			mTables=new ArrayList();

			// List order matters: deletion runs from the last entry back and insertion from the
			// first forward.
			AddTable("Cfg");
			AddTable("Kontakt");
			// Rows with ID 0 are neither deleted nor copied; the remaining rows are inserted
			// sorted by ParentID.
			AddTable("Mitarbeiter"," WHERE ID <> 0 ORDER BY ParentID"," WHERE ID <> 0");
			AddTable("Projekt"," WHERE ID <> 0 ORDER BY ParentID"," WHERE ID <> 0");
			AddTable("RechteMitarbeiter");
			AddTable("RechteProjekt");

			AddTable("MitarbeiterZeitraum");
			AddTable("Arbeitszeitmodell");
			AddTable("Pausenmodell");
			AddTable("Kostenklasse");
			AddTable("Kostenart");
			AddTable("Zuschlag");
			AddTable("Feiertage");
			AddTable("Feiertag");
			AddTable("Sachkostenart");

			AddTable("ScanZeit");
			AddTable("Arbeitszeit");
			AddTable("Aufgabe");
			AddTable("AufgabeFilter");
			AddTable("AufgabeFilterFreigabe");
			AddTable("AufgabeSchritt");
			// RechnungPos has a foreign key that references itself, so it is dropped during
			// deletion and insertion and re-added afterwards.
			AddTable("RechnungPos",null,null,"fkRechnungPosRechnungPos","FOREIGN KEY (WVAufgabeID, WVPosNr) REFERENCES RechnungPos (AufgabeID, PosNr)");
			AddTable("RechnungSchritt");
			AddTable("RechnungInhalt");
			AddTable("Verrechnung");
			AddTable("Leistung");
			AddTable("Kosten"," ORDER BY Typ");

			AddTable("Disposition");
			AddTable("DispoPrj");
			AddTable("DispoAnsicht");
			AddTable("DispoAnsichtFreigabe");
			AddTable("Ereignis");
			AddTable("DispoReihe");
			AddTable("DispoReiheEreignis");

			AddTable("ReportParam");
			AddTable("ReportParamFreigabe");

			AddTable("Nachricht");
			
			AddTable("Zutritt");
			AddTable("MitarbeiterZutritt");
			AddTable("ZEFavorit");
		}

		private void ReplicateUserFields ()
		{
			UserFields uf=new UserFields(mSrcDS,mDstDS);
			uf.Replicate("Mitarbeiter","BenutzerdefMAFelder");
			uf.Replicate("Projekt","BenutzerdefProjektFelder");
		}

		public bool Replicate()
		{
			// Runs first so the destination Mitarbeiter and Projekt tables already have their User
			// columns before rows are inserted.
			ReplicateUserFields();
			//Datenbankbezogenes
			SelectTables();

			//alte Daten löschen und alte Constraints entfernen
			for(int i=mTables.Count-1;i>=0;i--)
			{
				ReplicateTable t=(ReplicateTable)mTables[i];

				mDstDS.Connection.Open();

				OleDbTransaction tr=mDstDS.Connection.BeginTransaction();
				try
				{
					// During deletion a named constraint is dropped even when ConstraintBez is
					// null; it is re-added only when both are set.
					if (t.ConstraintName!=null)
					{
						string sql="ALTER TABLE "+t.Name+" DROP CONSTRAINT "+t.ConstraintName;
						mDstDS.Execute(sql,tr);
					}
					
					// With DelSQL null this becomes "DELETE FROM Kontakt ", which removes every
					// row.
					string delSql="DELETE FROM "+t.Name+" "+t.DelSQL;				
					mDstDS.Execute(delSql,tr);
					
					if(t.ConstraintName!=null && t.ConstraintBez!=null)
					{
						string sql="ALTER TABLE "+t.Name+" ADD CONSTRAINT "+t.ConstraintName+" "+t.ConstraintBez;
						mDstDS.Execute(sql,tr);
					}
					
					tr.Commit();
				}
				catch(Exception ex)
				{
					PrintState(t.Name+":\r\n"+ex.Message);
					tr.Rollback();
					
					// The remaining tables are left untouched; the connection is still closed by
					// finally.
					return false;
				}
				finally
				{
					mDstDS.Connection.Close();
				}
			}

			//Neue Daten einfügen
			for(int i=0;i<mTables.Count;i++)
			{
				ReplicateTable t=(ReplicateTable)mTables[i];

				mDstDS.Connection.Open();
				OleDbTransaction tr=mDstDS.Connection.BeginTransaction();
				
				// Writes a header line that the progress counter later overwrites.
				PrintState(t.Name+":");

				int cnt=0;
				OleDbDataReader r=null;
				try
				{
					if (t.ConstraintName!=null && t.ConstraintBez!=null)
					{
						string sql="ALTER TABLE "+t.Name+" DROP CONSTRAINT "+t.ConstraintName;
						mDstDS.Execute(sql,tr);
					}
					// AddSQL carries its own leading space, e.g. "SELECT * FROM Kosten ORDER BY
					// Typ".
					string selSql="SELECT * FROM "+t.Name+t.AddSQL;
					mSrcDS.OpenResultset(selSql,out r);
					
					// The flag passed to ConcatFieldNames is false only when the destination is
					// Oracle.
					string sNames=TKLib.ConcatFieldNames(r,mDstDS.Connection.Provider!="MSDAORA.1");
					// Names are renamed only when the providers differ and one of them is
					// MSDAORA.1.
					if(mSrcDS.Connection.Provider != mDstDS.Connection.Provider)
					{
						if(mDstDS.Connection.Provider == "MSDAORA.1")
						{
							sNames=ReplaceFieldNames(sNames,true);//Dst ist oraDB
						}
						else if(mSrcDS.Connection.Provider == "MSDAORA.1")
						{
							sNames=ReplaceFieldNames(sNames,false);//SrcDB ist oraDB
						}
					}

					while(r.Read())
					{
						// One INSERT per source row, with values rendered for the destination by
						// ConcatRecord and run inside the table's transaction.
						string addSql="INSERT INTO "+t.Name+" ("+sNames+") VALUES ("+TKLib.ConcatRecord(mDstDS,r)+")";

						mDstDS.Execute(addSql,tr);
						cnt++;
						// At 100, 200 and so on, the count replaces whatever follows the table
						// header.
						if (cnt%100==0) 
							PrintState(cnt.ToString(),t.Name+":");
					}
					PrintState("OK");
					// The source reader is closed before the constraint is restored and before the
					// commit.
					r.Close();
					
					if (t.ConstraintName!=null && t.ConstraintBez!=null)
					{
						string sql="ALTER TABLE "+t.Name+" ADD CONSTRAINT "+t.ConstraintName+" "+t.ConstraintBez;
						mDstDS.Execute(sql,tr);
					}
					
					tr.Commit();
				}
				catch(Exception ex)
				{
					PrintState(ex.Message);
					tr.Rollback();
					if (r!=null)
						r.Close();
					
					return false;
				}
				finally
				{
					mDstDS.Connection.Close();
				}

			}
			return true;
		}

		/// <summary>
		/// Plain substring replacement over the comma-joined list: toward Oracle "ID,Offline,Name"
		/// becomes "ID,OFFLINESEIT,Name", and "Offline" is matched only when a comma follows it.
		/// Coming from Oracle the bracketed names are mapped back, e.g. "[REIHEID]" to "[RowID]".
		/// </summary>
		private string ReplaceFieldNames(string sFieldNames,bool bDstDBEngineOracle)
		{
			string ret=sFieldNames;
			if(bDstDBEngineOracle)
			{
				ret=ret.Replace("Language","LANGUAGE");
				ret=ret.Replace("Global","GLOBAL");
				ret=ret.Replace("Offline,","OFFLINESEIT,");
				ret=ret.Replace("RowID","REIHEID");
			}
			else
			{
				ret=ret.Replace("[LANGUAGE]","[Language]");
				ret=ret.Replace("[GLOBAL]","[Global]");
				ret=ret.Replace("[OFFLINESEIT]","[Offline]");
				ret=ret.Replace("[REIHEID]","[RowID]");
			}
			return ret;
		}
		private void PrintState(string sText)
		{
			// The first message gets no leading line break.
			if (mTextBox.Text.Length==0)
				mTextBox.Text=sText;
			else mTextBox.Text=mTextBox.Text+"\r\n"+sText;

			// Moving the caret to the end and scrolling keeps the newest line visible, and Refresh
			// repaints while the copy loop is still running.
			mTextBox.SelectionStart=mTextBox.Text.Length;
			mTextBox.ScrollToCaret();
			mTextBox.Refresh();
		}
		private void PrintState(string sText,string sAfter)
		{
			//überschreibt die letzte Zeile bis einschließlich sAfter
			int len=mTextBox.Text.LastIndexOf(sAfter)+sAfter.Length;
			if (len<0)
			{
				mTextBox.Text= sText;
				return;
			}

			// Keeps the text up to and including the last sAfter, then appends sText on a new
			// line, e.g. "Kosten:\r\n100" becomes "Kosten:\r\n200".
			string before=mTextBox.Text.Remove(len,mTextBox.Text.Length-len);
			
			mTextBox.Text=before+"\r\n"+ sText;
		}

		private void InitUserFields()
		{
		}

	}
}

/*
 * Runs a fixed sequence of corrective UPDATE, DELETE and ALTER statements through se.DS, then
 * confirms with a message box. Each statement goes through CADO.Execute, so a failing one throws
 * and the remaining steps do not run. The column drops are the exception, because they use the
 * HideMsg overload and ignore errors. se.DatabaseEngine picks the engine-specific steps, and
 * restoring lost project items runs only when Session has no offline path.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace LorveVan {
	public class RepairDb
	{
		private System.Windows.Forms.ProgressBar mProgressBar;
		private Session se;

		public RepairDb(Session se, System.Windows.Forms.ProgressBar pbr)
		{
			this.se = se;
			mProgressBar = pbr;
		}

		public bool Repair() {
			string s;
			string sSQL;

			// With Maximum 1, raising the value once after the first statement fills the bar for
			// the rest of the run.
			mProgressBar.Value = 0;
			mProgressBar.Maximum = 1;

			sSQL = "UPDATE Projekt SET SonderprojektTyp = 0 WHERE Typ <> 5";
			se.DS.Execute(sSQL);
			mProgressBar.Value += 1;

			// This runs after the reset above, so this row ends with 1 even when its Typ is not 5.
			sSQL = "UPDATE Projekt SET SonderprojektTyp = 1 WHERE ID = " + (int) SonderprojektID.Zeitausgleich;
			se.DS.Execute(sSQL);

			// A row whose ParentID equals its own ID is reattached under ParentID 0, and the next
			// statement does the same for Projekt.
			sSQL = "UPDATE Mitarbeiter SET ParentID = 0 WHERE ParentID = ID";
			se.DS.Execute(sSQL);

			sSQL = "UPDATE Projekt SET ParentID = 0 WHERE ParentID = ID";
			se.DS.Execute(sSQL);

			sSQL = "UPDATE Mitarbeiter SET Aktiv = 0 WHERE ID IN (0, 1)";
			se.DS.Execute(sSQL);

			sSQL = "UPDATE Projekt SET Abgeschlossen = 0 WHERE ID = 0";
			se.DS.Execute(sSQL);

			// MSSQL gets the time-value repair on both tables, any engine that is neither MSSQL
			// nor Oracle gets the column drops, and Oracle gets neither.
			if (se.DatabaseEngine == DBMS.MSSQL) {
				RepairDbTimeValues("Arbeitszeit");
				RepairDbTimeValues("Leistung");
			}
			else if (se.DatabaseEngine != DBMS.Oracle) {
				RepairDbDeleteAddressFields();
			}

			sSQL = "UPDATE DispoAnsicht SET MultiLine = 1 WHERE MultiLine = -1";
			se.DS.Execute(sSQL);

			sSQL = "UPDATE DispoAnsicht SET ZoomFactor = 100 WHERE ZoomFactor = 0";
			se.DS.Execute(sSQL);

			sSQL = "DELETE FROM Disposition WHERE Dauer = 0";
			se.DS.Execute(sSQL);

			sSQL = "UPDATE Kosten SET ProjektID = NULL WHERE Typ = 1 AND NOT MitarbeiterID IS NULL AND NOT ProjektID IS NULL";
			se.DS.Execute(sSQL);

			RepairDbPrjKosten();

			// A null result means no OfflinePath setting was read when the session initialized.
			if (se.DatabaseOfflinePath() == null) {
				RepairDbRestoreLostPrjItems();
			}

			// -------------------------------------------------------------
			// Delete lost predecesors
			// -------------------------------------------------------------
			sSQL = "UPDATE Mitarbeiter SET PredID = Null WHERE PredID IN (SELECT PredID FROM Mitarbeiter WHERE NOT PredID IS NULL AND PredID NOT IN (SELECT ID FROM Mitarbeiter) AND Wechsel IS NULL)";
			// The Wechsel filter only decides which dangling PredID values qualify. The outer
			// UPDATE then clears every row holding such a value, whatever its Wechsel.
			se.DS.Execute(sSQL);

			// ---------------------------------------------------------------
			// Delete employee intervalls of external resources
			// ---------------------------------------------------------------
			sSQL = "DELETE FROM MitarbeiterZeitraum WHERE MitarbeiterID IN (SELECT Mitarbeiter.ID FROM Mitarbeiter INNER JOIN MitarbeiterZeitraum ON MitarbeiterZeitraum.MitarbeiterID = Mitarbeiter.ID WHERE Mitarbeiter.Typ <> 3)";
			// Removes the intervals of every employee whose Typ is not 3; the join only narrows
			// the list to employees that have intervals.
			se.DS.Execute(sSQL);

			s = "Die Datenbank wurde geprüft.";
			MessageBox.Show(s, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			return true;
		}
		/// <summary>
		/// Each drop ignores errors, so a column that is already gone does not stop the next drop,
		/// and Repair can run again on a database that was already repaired.
		/// </summary>
		private void RepairDbDeleteAddressFields() {
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Strasse", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN PLZ", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Ort", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Land", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Tel", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Fax", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Mobil", true);
		}
		/// <summary>
		/// For each row whose Von falls on 01.01.1900, Von and Bis are rewritten as time-only
		/// literals. The WHERE clause matches the row by its old Von value, MitarbeiterID and
		/// Datum, plus ProjektID for Leistung.
		/// </summary>
		private void RepairDbTimeValues(string sTable) {
			OleDbDataReader dr;
			string sSQL;
			string sExt;

			// ProjektID is read as the fifth column only for Leistung, matching the extra
			// condition added below.
			sSQL = "SELECT Von, Bis, MitarbeiterID, Datum" + (sTable == "Leistung" ? ", ProjektID" : "") + " FROM " + sTable;
			// The reader holds its own connection while the UPDATEs below open and close the
			// shared one.
			if (se.DS.OpenResultset(sSQL, out dr)) {
				while (dr.Read()) {
					if (dr.GetDateTime(0).Date == DateTime.Parse("01.01.1900")) {
						sExt = " WHERE Von = " + se.DS.SQLDateTimeValue(dr.GetDateTime(0)) +
							" AND MitarbeiterID = " + dr.GetInt32(2) +
							" AND Datum = " + se.DS.SQLDateValue(dr.GetDateTime(3));
						if (sTable == "Leistung") {
							sExt += " AND ProjektID = " + dr.GetInt32(4);
						}
						sSQL = "UPDATE " + sTable + " SET Von = " + se.DS.SQLTimeValue(dr.GetDateTime(0)) +
							", Bis = " + se.DS.SQLTimeValue(dr.GetDateTime(1)) + sExt;
						if (! se.DS.Execute(sSQL)) {
							se.DS.Execute("DELETE FROM " + sTable + sExt);
						}
					}
				}
				dr.Close();
			}
		}
		/// <summary>
		/// For each Kosten row with TYP 2 and no MitarbeiterID, gives every child row (ParentID
		/// equal to its ID) the parent's ProjektID. The inner reader only checks whether any child
		/// differs before the UPDATE runs. Both readers stay open together, each on its own
		/// connection.
		/// </summary>
		private void RepairDbPrjKosten() {
			OleDbDataReader dr;
			OleDbDataReader dr2;

			se.DS.OpenResultset("SELECT ID, ProjektID FROM Kosten WHERE MitarbeiterID IS NULL AND TYP = 2", out dr);
			while (dr.Read()) {
				se.DS.OpenResultset("SELECT ID FROM Kosten WHERE ParentID = " + dr.GetInt32(0) + " AND ProjektID <> " + dr.GetInt32(1), out dr2);
				if (dr2.HasRows) {
					se.DS.Execute("UPDATE Kosten SET ProjektID = " + dr.GetInt32(1) + " WHERE ParentID = " + dr.GetInt32(0) + " AND ProjektID <> " + dr.GetInt32(1));
				}
				dr2.Close();
			}
			dr.Close();
		}
		/// <summary>
		/// Self-joining Projekt as an outer join leaves S1 NULL exactly where a project's ParentID
		/// matches no project. Oracle uses the (+) syntax and other engines use RIGHT JOIN, and the
		/// root row with ID 0 is left out.
		/// </summary>
		private void RepairDbRestoreLostPrjItems() {
			string[] s;
			string sSql;

			if (se.DatabaseEngine == DBMS.Oracle) {
				sSql = "SELECT Projekt.ID AS S1, Projekt1.ID AS S2 FROM Projekt, Projekt Projekt1 WHERE Projekt.ID(+) = Projekt1.ParentID AND Projekt1.ID <> 0";
			}
			else {
				sSql = "SELECT Projekt.ID AS S1, Projekt1.ID AS S2 FROM Projekt RIGHT JOIN Projekt AS Projekt1 ON Projekt.ID = Projekt1.ParentID WHERE Projekt1.ID <> 0";
			}
			// The derived table lets the outer query filter on the alias S1. For example, project
			// 7 with ParentID 42 and no project 42 gives S1 NULL and S2 7, so 7 is listed.
			sSql = "SELECT S2 FROM (" + sSql + ")DERIVEDTBL WHERE S1 IS NULL";
			// FetchCol returns false when there are no rows, so then there is no UPDATE and no
			// message. Otherwise the IDs join into a list such as IN (7,9).
			if (se.DS.FetchCol(sSql, out s)) {
				se.DS.Execute("UPDATE Projekt SET ParentID = 0 WHERE ID IN (" + String.Join(",", s) + ")");
				string msg;
				// Only Language.English gets the English text, and every other value falls to the
				// German one.
				switch (se.Language) {
					case Language.English:
						msg = s.Length.ToString() + " lost items are found in the project tree.\r\n\nThey are placed beneath the project root. Please remove them to the appropriate projects.";
						break;
					default:
						msg = "Es wurden " + s.Length.ToString() + " verlorene Elemente in der Projektstruktur gefunden.\r\n\nSie befinden sich jetzt unter der Projektwurzel. Bitte ordnen Sie diese wieder in die Projektstruktur ein.";
						break;
				}
				MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
	}
}

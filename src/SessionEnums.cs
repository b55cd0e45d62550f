using System.Windows.Forms;

namespace LorveVan
{
  // enum for Language
	public enum Language {
		/// <summary>
		/// Any value other than English gets the German texts in the views.
		/// </summary>
		German = 1,
		English = 2}

  #region Database Prams

  // enum for errors during initialization
	public enum InitializeError {
		None = 0,
		NoDatabaseConnection = 1,
		NoOLEDBConnection = 2,
		MigrationCancelled = 3,
		OldProgramVersion = 4,
		ProgramUpdateRequired = 5,
		InvalidOfflineDB = 6,
		LicenceExceeded = 7}

  // enum of databases OpenTime works with
	public enum DBMS {
		/// <summary>
		/// Access selects the .mdb target name and the time-value repair; Oracle skips the column
		/// drop.
		/// </summary>
		Access = 0,
		MSSQL = 1,
		Oracle = 2}

  #endregion
}

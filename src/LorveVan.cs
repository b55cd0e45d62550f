/*
 * Declares the numbered steps the program moves through and a set of negative special-project IDs.
 */
using System.Windows.Forms;

namespace LorveVan
{
  // Common Variables
	public enum Steps {
    Start = 0,
		WritePwd = 1,
		WriteKey = 2,
		SelectDb = 3,
    ReplicateDb = 4,
    CreateDb = 5,
		BackupDb = 6,
    BackupDbTiming = 7,
		RepairDb = 8} 

	public enum SonderprojektID {
		Urlaub = -3,
		Zeitausgleich = -4,
		Krankheit = -5,
		Sonderurlaub = -6,
		SonderurlaubVertrag = -7}
  
}

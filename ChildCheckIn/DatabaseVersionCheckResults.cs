/*
 * Holds a database version text together with an error message and an error flag.
 */
namespace ChildCheckIn
{
	internal class DatabaseVersionCheckResults
	{
		#region Properties
		public string DatabaseVersion { get; set; }
		public string ErrorMessage { get; set; }
		public bool HasError { get; set; }
		#endregion
	}
}

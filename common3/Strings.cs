/*
 * Constant user texts for C3MainWindow's dialogs; About takes prName, and AboutText takes prName
 * and the log's assembly version.
 */
namespace common3
{
	/// <summary>
	/// The user texts of the shared window.
	/// </summary>
	public static class Strings
	{
		public const string SaveChanges = "The project has been changed. Save the changes?";
		public const string OpenProject = "Open Project";
		public const string SaveProjectAs = "Save Project As";
		public const string TruncateLog = "Delete all lines of the log file?";
		public const string About = "About {0}";
		public const string AboutText = "{0}\r\nVersion {1}";
		public const string ValueError = "Invalid Value";
	}
}

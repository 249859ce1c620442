using System.Collections.Generic;
using System.Configuration;

namespace common3
{
	/// <summary>
	/// User settings shared by the programs: the recent files and the window position. The static
	/// members are the program's log, its help file and the date and time masks offered to the user.
	/// </summary>
	public class C3Settings : ApplicationSettingsBase
	{
		public static C3Log log = new C3Log();
		public static string HelpFile = "";
		public static List<string> DateFormats = new List<string> { "MM/DD/YYYY", "DD/MM/YYYY", "MM/DD/YY", "DD/MM/YY", "DD.MM.YYYY", "DD.MM.YY", "YYYY-MM-DD", "YYYYMMDD" };
		public static List<string> TimeFormats = new List<string> { "HH:MM:SS", "HH:MM", "HH:MM:SS PM", "HH:MM PM", "HHMMSS" };

		/// <summary>
		/// The project file that is open now, or the last one opened.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string LastFile
		{
			get { return ((string)(this["LastFile"])); }
			set { this["LastFile"] = value; }
		}

		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string LastSourceFile
		{
			get { return ((string)(this["LastSourceFile"])); }
			set { this["LastSourceFile"] = value; }
		}

		/// <summary>
		/// A width of 0 means that no position has been saved yet.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("0")]
		public double WindowLeft
		{
			get { return ((double)(this["WindowLeft"])); }
			set { this["WindowLeft"] = value; }
		}

		[UserScopedSetting()]
		[DefaultSettingValue("0")]
		public double WindowTop
		{
			get { return ((double)(this["WindowTop"])); }
			set { this["WindowTop"] = value; }
		}

		[UserScopedSetting()]
		[DefaultSettingValue("0")]
		public double WindowWidth
		{
			get { return ((double)(this["WindowWidth"])); }
			set { this["WindowWidth"] = value; }
		}

		[UserScopedSetting()]
		[DefaultSettingValue("0")]
		public double WindowHeight
		{
			get { return ((double)(this["WindowHeight"])); }
			set { this["WindowHeight"] = value; }
		}
	}
}

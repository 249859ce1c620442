using System;
using System.IO;
using System.Windows;

namespace common3
{
	/// <summary>
	/// Application base class: starts the log and finds the help file for the program.
	/// </summary>
	public class C3Application : Application
	{
		/// <summary>
		/// The log is named after the short name and ends when the application exits; the help file
		/// lies beside the program.
		/// </summary>
		public void Initialize(string prName, string shortName, LicData.SPRODUCT product, LicData.LICTYPE licType, LicData.SERVLEVEL servLevel)
		{
			C3Settings.log.Begin(shortName + ".log", prName);
			C3Settings.log.Write(String.Format("Product {0}, licence {1}, service level {2}", product, licType, servLevel));
			C3Settings.HelpFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, shortName + ".chm");
			Exit += delegate { C3Settings.log.End(); };
		}
	}
}

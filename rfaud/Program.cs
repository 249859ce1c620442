/*
 * Runs each project file named on the command line and prints its result, opening the log first
 * and closing it after all files.
 */
using System;
using System.IO;
using common3;

namespace fauditor {
	class Program {
		static void Main(string[] args) {
			string ProgramName = "Right File Auditor";
			C3Settings.log.Begin("rfaud.log", ProgramName);

			Console.WriteLine("{1} command line utility ({0})", C3Settings.log.asmb.Version, ProgramName);
			FAUsettings sett = new FAUsettings();
			// If either format is blank, both get replaced by local ones, so date and time formats
			// stay paired.
			if (sett.defDateFormat.Length == 0 || sett.defTimeFormat.Length == 0) {
				sett.defDateFormat = C3Globals.LocalDateFormat();
				sett.defTimeFormat = C3Globals.LocalTimeFormat();
			}
			// These are static, so they are set once here, before any project runs.
			AuditRule.DateFormat = sett.defDateFormat;
			AuditRule.TimeFormat = sett.defTimeFormat;
			foreach (string fname in args) {
				if (File.Exists(fname)) {
					FAUproject proj = new FAUproject();
					// A project runs only when Load returns non-empty text; names that aren't
					// existing files are skipped silently.
					if (proj.Load(fname).Length > 0) {
						Console.WriteLine("Project to execute: '{0}'...", fname);
						proj.Run(null, sett);
						Console.WriteLine(proj.msgResult);
					}
				}
			}

			C3Settings.log.End();
		}
	}
}

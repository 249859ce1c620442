using System;
using System.IO;
using System.Reflection;

namespace common3
{
	/// <summary>
	/// The program's log, a text file in the user's local application-data folder. Each line
	/// starts with the time it was written; nothing is written before Begin.
	/// </summary>
	public class C3Log
	{
		/// <summary>
		/// The running program, for its name and version.
		/// </summary>
		public AssemblyName asmb;
		public string FileName = "";
		private string ProgramName = "";
		private object sync = new object();

		public void Begin(string fileName, string programName)
		{
			// A test host has no entry assembly, so the caller stands for the program there.
			asmb = (Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly()).GetName();
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			Directory.CreateDirectory(folder);
			FileName = Path.Combine(folder, fileName);
			ProgramName = programName;
			Write(String.Format("{0} {1} started", ProgramName, asmb.Version));
		}

		public void Write(string text)
		{
			if (FileName.Length == 0)
				return;
			lock (sync)
				File.AppendAllText(FileName, String.Format("{0:yyyy-MM-dd HH:mm:ss} {1}\r\n", DateTime.Now, text));
		}

		public void End()
		{
			Write(ProgramName + " ended");
		}

		/// <summary>
		/// Empties the log file; the log goes on into the same file.
		/// </summary>
		public void Truncate()
		{
			if (FileName.Length == 0)
				return;
			lock (sync)
				File.WriteAllText(FileName, "");
		}
	}
}

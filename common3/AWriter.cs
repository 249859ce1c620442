using System;
using System.IO;
using System.Text;

namespace common3
{
	/// <summary>
	/// Writes a report file in UTF-8.
	/// </summary>
	public class AWriter
	{
		public string errorText = "";
		private StreamWriter sw;

		/// <summary>
		/// Returns false, with errorText set and logged, when the file can't be opened.
		/// </summary>
		public bool Begin(string fileName, bool append, C3Log log)
		{
			try
			{
				sw = new StreamWriter(fileName, append, Encoding.UTF8);
				return true;
			}
			catch (Exception x)
			{
				errorText = x.Message;
				if (log != null)
					log.Write(String.Format("Could not open '{0}': {1}", fileName, errorText));
				return false;
			}
		}

		public void Write(StringBuilder text)
		{
			sw.Write(text.ToString());
		}

		public void Write(string text)
		{
			sw.Write(text);
		}

		/// <summary>
		/// Flushes and closes the file. It may be called again, or before Begin.
		/// </summary>
		public void Shutdown()
		{
			if (sw != null)
				sw.Close();
			sw = null;
		}
	}
}

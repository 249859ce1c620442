using System;
using System.Diagnostics;
using System.Net;

namespace common3
{
	/// <summary>
	/// Writes an HTML document, either to a file of its own or through a report writer that the
	/// caller opened. Plain texts are encoded; TableElem and Write take HTML as it is given.
	/// </summary>
	public class C3Html
	{
		private AWriter aw;
		private bool ownWriter;
		private string cell = "td";

		public bool Begin(string fileName)
		{
			aw = new AWriter();
			ownWriter = true;
			if (!aw.Begin(fileName, false, C3Settings.log))
				return false;
			Head();
			return true;
		}

		public void Begin(AWriter writer)
		{
			aw = writer;
			ownWriter = false;
			Head();
		}

		private void Head()
		{
			Write("<html>\r\n<head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head>\r\n<body>\r\n");
		}

		public void Write(string text)
		{
			aw.Write(text);
		}

		public void Paragraf(string tag, string text)
		{
			Write(String.Format("<{0}>{1}</{0}>\r\n", tag, WebUtility.HtmlEncode(text)));
		}

		/// <summary>
		/// The cells of a header row are written as th.
		/// </summary>
		public void TableRowBegin(bool header, string attributes)
		{
			cell = header ? "th" : "td";
			Write(String.Format("<tr {0}>", attributes));
		}

		public void TableRowEnd()
		{
			Write("</tr>\r\n");
			cell = "td";
		}

		public void TableElemBegin(string attributes)
		{
			Write(String.Format("<{0} {1}>", cell, attributes));
		}

		public void TableElemEnd()
		{
			Write(String.Format("</{0}>", cell));
		}

		public void TableElem(string html)
		{
			Write(String.Format("<{0}>{1}</{0}>", cell, html));
		}

		/// <summary>
		/// A row of two plain texts.
		/// </summary>
		public void TableRow(string a, string b)
		{
			Write(String.Format("<tr><td>{0}</td><td>{1}</td></tr>\r\n", WebUtility.HtmlEncode(a), WebUtility.HtmlEncode(b)));
		}

		public void TableEnd()
		{
			Write("</table>\r\n");
		}

		/// <summary>
		/// Closes the document. With close, a file that Begin opened is closed too; the caller's
		/// writer stays open for the caller to shut down.
		/// </summary>
		public void End(bool close)
		{
			Write("</body>\r\n</html>\r\n");
			if (close && ownWriter)
				aw.Shutdown();
		}

		public void View(string fileName)
		{
			Process.Start(fileName);
		}
	}
}

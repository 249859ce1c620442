/*
 * Exercises the shared library's report writer, HTML writer and log through their public calls.
 * The tests check how the writer handles a path it cannot open, how HTML text is escaped, whether
 * the HTML writer closes the file it writes to, and the log's timestamped line format.
 */
using System;
using System.IO;
using System.Text;
using common3;
using Xunit;

namespace fauditor.Tests
{
	/// <summary>
	/// The shared library's writers and log, as the run and its report use them.
	/// </summary>
	public class Common3Tests
	{
		[Fact]
		public void WriterRefusesAFileItCannotOpenAndShutsDownAnyTime()
		{
			AWriter aw = new AWriter();
			aw.Shutdown();
			// The path sits in a fresh GUID-named folder that does not exist, so Begin fails; the
			// Shutdown calls before and after check that shutting down a writer that never began
			// is allowed.
			Assert.False(aw.Begin(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "report.txt"), false, null));
			Assert.NotEqual("", aw.errorText);
			aw.Shutdown();
		}

		[Fact]
		public void HtmlEndClosesItsOwnFileButNotTheRunsWriter()
		{
			C3Html html = new C3Html();
			string own = Path.GetTempFileName();
			Assert.True(html.Begin(own));
			html.Paragraf("h3", "A & B");
			html.TableRow("<x>", "y");
			html.End(true);
			string text = File.ReadAllText(own);
			Assert.Contains("<h3>A &amp; B</h3>", text);
			Assert.Contains("<tr><td>&lt;x&gt;</td><td>y</td></tr>", text);
			Assert.EndsWith("</html>\r\n", text);

			string run = Path.GetTempFileName();
			AWriter aw = new AWriter();
			Assert.True(aw.Begin(run, false, null));
			// When the HTML writer is handed the run's writer, End(true) leaves that writer open,
			// so "tail" still lands after the closing tag.
			html.Begin(aw);
			html.End(true);
			aw.Write(new StringBuilder("tail"));
			aw.Shutdown();
			Assert.EndsWith("</html>\r\ntail", File.ReadAllText(run));
		}

		[Fact]
		public void LogWritesTimedLinesFromBeginAndTruncates()
		{
			C3Log log = new C3Log();
			log.Write("before");
			File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "fauditor.Tests.log"));
			log.Begin("fauditor.Tests.log", "Tests");
			try
			{
				log.Write("hello");
				log.End();
				string[] lines = File.ReadAllLines(log.FileName);
				// The three lines come from Begin's start line, "hello" and End's closing line;
				// "before" was written before Begin and is absent.
				Assert.Equal(3, lines.Length);
				Assert.EndsWith(" started", lines[0]);
				Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d hello$", lines[1]);
				Assert.EndsWith(" Tests ended", lines[2]);
				log.Truncate();
				Assert.Equal("", File.ReadAllText(log.FileName));
			}
			finally
			{
				File.Delete(log.FileName);
			}
		}
	}
}

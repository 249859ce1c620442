/*
 * These xUnit tests drive the audit rules the way a run does. NewProject writes the source text to
 * a temporary file, builds one rule per column from it, and makes that project the static
 * AuditRule.proj. Check resets a rule and feeds it rows, collecting the report text. The tests
 * change static state (the date and time masks, bNoDetails, the thread culture), so each test sets
 * what it needs. Culture changes are undone in finally blocks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using common3;
using fauditor;
using Xunit;

namespace fauditor.Tests
{
	/// <summary>
	/// The rules as FAUproject.Run joins them: a project made from its source file is AuditRule.proj,
	/// each rule is initialized, then validates the values of each row into the run's buffer.
	/// </summary>
	public class AuditRuleTests
	{
		/// <summary>
		/// Every test that needs a project calls this first. That also resets bNoDetails, which
		/// ExcelHtmlAndNoDetailsReports sets to true.
		/// </summary>
		internal static FAUproject NewProject(string source, FAUproject.ReportFormats format = FAUproject.ReportFormats.RF_TEXT, FAUsettings sett = null)
		{
			FAUproject proj = new FAUproject();
			// GetTempFileName creates an empty file with a unique name, and WriteAllText then
			// replaces its contents.
			proj.SourceFile = Path.GetTempFileName();
			File.WriteAllText(proj.SourceFile, source);
			proj.ReportFormat = (int)format;
			// Passing no settings uses fresh FAUsettings; NewProjectTakesItsRulesFromTheSourceFile
			// shows the rules this builds from the header.
			proj.ReloadColumnList(sett ?? new FAUsettings());
			AuditRule.proj = proj;
			AuditRule.bNoDetails = false;
			return proj;
		}

		/// <summary>
		/// Validates the tab-separated rows, numbered from 1, against the rule of column col and
		/// returns the report.
		/// </summary>
		internal static string Check(AuditRule rule, int col, params string[] rows)
		{
			StringBuilder rep = new StringBuilder();
			// The HTML test shows that Initialize(true) also reports passing rows in green, while
			// false reports only failures, without colour. A repeated value seen before this call
			// is forgotten.
			rule.Initialize(false);
			for (int i = 0; i < rows.Length; i++)
				rule.Validate(rows[i].Split('\t'), i + 1, col, ref rep);
			return rep.ToString();
		}

		[Fact]
		public void NumberRuleChecksBoundsRangeAndAnotherColumn()
		{
			// The header "Amount\tLimit" gives two rules; rules[0] checks Amount.
			AuditRule rule = NewProject("Amount\tLimit\r\n").rules[0];
			rule.RuleType = (int)AuditRuleType.ART_IS_NUMBER;
			rule.RuleSubType = (int)AuditRuleSubtype.ART_IS_VALUE_GE;
			rule.Value1 = "10";
			// The bounds are inclusive: "10" against a lower bound of 10 passes, so only rows 1
			// and 3 are reported.
			Assert.Equal("Data Error, Row=1, Column='Amount': '5' is less than '10'\r\n"
				+ "Data Error, Row=3, Column='Amount': 'x' is not a number\r\n", Check(rule, 0, "5\t0", "10\t0", "x\t0"));

			rule.RuleSubType = (int)AuditRuleSubtype.ART_IS_VALUE_LE;
			Assert.Equal("Data Error, Row=2, Column='Amount': '11' is greater than '10'\r\n", Check(rule, 0, "10\t0", "11\t0"));

			rule.RuleSubType = (int)AuditRuleSubtype.ART_IS_IN_RANGE;
			rule.Value1 = "1";
			rule.Value2 = "3";
			// Both range ends pass (rows 2 and 3), and only 0 and 4 fall outside 1 - 3.
			Assert.Equal("Data Error, Row=1, Column='Amount': '0' is not in range '1 - 3'\r\n"
				+ "Data Error, Row=4, Column='Amount': '4' is not in range '1 - 3'\r\n", Check(rule, 0, "0\t0", "1\t0", "3\t0", "4\t0"));

			rule.RuleSubType = (int)AuditRuleSubtype.ART_IS_COL_GE;
			// LinkedColumn is zero-based, so 1 is Limit; the report names it 'Limit', and
			// Description calls it column #2.
			rule.LinkedColumn = 1;
			Assert.Equal("Data Error, Row=1, Column='Amount': '5' is less than column 'Limit': '7'\r\n", Check(rule, 0, "5\t7", "7\t7"));
			rule.RuleSubType = (int)AuditRuleSubtype.ART_IS_COL_LE;
			Assert.Equal("Data Error, Row=2, Column='Amount': '8' is greater than column 'Limit': '7'\r\n", Check(rule, 0, "7\t7", "8\t7"));

			// A fractional linked cell is the bound as it is, and the run leaves the saved bound alone.
			Assert.Equal("Data Error, Row=2, Column='Amount': '7.6' is greater than column 'Limit': '7.5'\r\n", Check(rule, 0, "7.4\t7.5", "7.6\t7.5"));
			// Value1 stays at "1" from the range case, so comparing against the linked cell did
			// not overwrite the saved bound.
			Assert.Equal("1", rule.Value1);

			// A fractional bound is compared as it is, and a whole one entered after it, even the
			// one before it, replaces it.
			rule.RuleSubType = (int)AuditRuleSubtype.ART_IS_VALUE_GE;
			rule.Value1 = "2.5";
			Assert.Equal("Data Error, Row=1, Column='Amount': '2' is less than '2.5'\r\n", Check(rule, 0, "2\t0", "3\t0"));
			rule.Value1 = "1";
			Assert.Equal("1", rule.Value1);
			// 0.9 failing against 1 shows that the compare now uses the bound 1, not the earlier
			// 2.5.
			Assert.Equal("Data Error, Row=1, Column='Amount': '0.9' is less than '1'\r\n", Check(rule, 0, "0.9\t0", "2\t0"));
		}

		[Fact]
		public void DateAndTimeRulesUseTheMasks()
		{
			// The masks are static and remain set after this test, so every date or time test sets
			// its own.
			AuditRule.DateFormat = "DD.MM.YYYY";
			AuditRule.TimeFormat = "HH:MM PM";
			FAUproject proj = NewProject("Day\tHour\r\n");
			AuditRule day = proj.rules[0], hour = proj.rules[1];
			day.RuleType = (int)AuditRuleType.ART_IS_DATE;
			day.RuleSubType = (int)AuditRuleSubtype.ART_IS_VALUE_GE;
			day.Value1 = "01.02.2026";
			// The dates are compared as dates, not as text: 31.01.2026 fails against 01.02.2026
			// even though "31" sorts after "01". 2026-02-15 fails on the mask alone.
			Assert.Equal("Data Error, Row=1, Column='Day': '31.01.2026' is less than '01.02.2026'\r\n"
				+ "Data Error, Row=3, Column='Day': '2026-02-15' is not a date, 'DD.MM.YYYY' format expected\r\n",
				Check(day, 0, "31.01.2026\t", "15.02.2026\t", "2026-02-15\t"));

			// The subtype is left unset here, so only the format is checked. The 24-hour "23:30"
			// lacks the AM/PM part the mask asks for.
			hour.RuleType = (int)AuditRuleType.ART_IS_TIME;
			Assert.Equal("Data Error, Row=2, Column='Hour': '23:30' is not a time, 'HH:MM PM' format expected\r\n",
				Check(hour, 1, "\t11:30 PM", "\t23:30"));

			// The bounds compare in the invariant culture, as the values' check does.
			CultureInfo old = Thread.CurrentThread.CurrentCulture;
			// The de-DE short date pattern is dd.MM.yyyy, which differs from the MM/DD/YYYY mask
			// used below.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				AuditRule.DateFormat = "MM/DD/YYYY";
				// Under MM/DD/YYYY this bound is 1 February: 01/31 fails, and 02/15 passes.
				day.Value1 = "02/01/2026";
				Assert.Equal("Data Error, Row=1, Column='Day': '01/31/2026' is less than '02/01/2026'\r\n",
					Check(day, 0, "01/31/2026\t", "02/15/2026\t"));
				hour.RuleSubType = (int)AuditRuleSubtype.ART_IS_VALUE_LE;
				// Against 05:00 PM, 11:30 AM passes and 11:30 PM fails.
				hour.Value1 = "05:00 PM";
				Assert.Equal("Data Error, Row=2, Column='Hour': '11:30 PM' is greater than '05:00 PM'\r\n",
					Check(hour, 1, "\t11:30 AM", "\t11:30 PM"));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = old;
			}
		}

		[Fact]
		public void ListExpressionKnownFormatAndNotEmptyRules()
		{
			FAUproject proj = NewProject("Kind\tCode\tPostal\tName\r\n");
			proj.rules[0].RuleType = (int)AuditRuleType.ART_FROM_LIST;
			proj.rules[0].Value1 = "A,B";
			proj.rules[1].RuleType = (int)AuditRuleType.ART_REGEXP;
			proj.rules[1].Value1 = @"^\d+$";
			proj.rules[2].RuleType = (int)AuditRuleType.ART_USEFUL;
			// The expected report shows that index 9 checks ZIP code (USA) with the pattern given
			// in brackets.
			proj.rules[2].KnownValueIndex = 9;
			proj.rules[3].RuleType = (int)AuditRuleType.ART_NOT_EMPTY;
			// Row 1 passes every rule, and row 2 breaks each of the four, so only row 2 appears.
			string[] rows = { "B\t12\t12345\tx", "C\t1a\t1234\t" };
			string report = "";
			// The reports are joined column by column, so the errors are grouped by column, not by
			// row.
			for (int col = 0; col < 4; col++)
				report += Check(proj.rules[col], col, rows);
			Assert.Equal("Data Error, Row=2, Column='Kind': 'C' not in list 'A,B'\r\n"
				+ "Data Error, Row=2, Column='Code': '1a' does not match expression '^\\d+$'\r\n"
				+ "Data Error, Row=2, Column='Postal': '1234' is not a ZIP code (USA) [^\\d{5}$|^\\d{5}-\\d{4}$]\r\n"
				+ "Data Error, Row=2, Column='Name': Value is empty\r\n", report);
		}

		[Fact]
		public void UniqueRepeatIsReportedAgainstTheFirstRowUntilTheNextInitialize()
		{
			AuditRule rule = NewProject("Id\r\n").rules[0];
			rule.RuleType = (int)AuditRuleType.ART_NOT_EMPTY;
			rule.Unique = true;
			// The repeat in row 4 names row 1, the first row holding 'a'.
			Assert.Equal("Data Error, Row=4, Column='Id': 'a' is not unique. Same value found in row #1\r\n", Check(rule, 0, "a", "b", "c", "a"));
			// Check calls Initialize again, so 'a' is no longer known and passes.
			Assert.Equal("", Check(rule, 0, "a"));
			// 0xCBF43926 is the published CRC-32 check value for "123456789".
			Assert.Equal(0xCBF43926u, C3Globals.TextCRC32("123456789"));
		}

		[Fact]
		public void ExcelHtmlAndNoDetailsReports()
		{
			AuditRule rule = NewProject("Amount\r\n", FAUproject.ReportFormats.RF_EXCEL).rules[0];
			rule.RuleType = (int)AuditRuleType.ART_IS_NUMBER;
			// The Excel format writes the row, the column name and the message, separated by tabs,
			// with no "Data Error" prefix.
			Assert.Equal("1\tAmount\t'x' is not a number\r\n", Check(rule, 0, "x", "1"));

			AuditRule.bNoDetails = true;
			StringBuilder rep = new StringBuilder();
			// With bNoDetails set, Validate still returns false for the bad value, but neither it
			// nor RowErrorToReport writes anything.
			Assert.False(rule.Validate(new[] { "x" }, 1, 0, ref rep));
			rule.RowErrorToReport(2, "Broken row", ref rep);
			Assert.Equal("", rep.ToString());

			FAUproject proj = NewProject("Name\r\n", FAUproject.ReportFormats.RF_HTML);
			rule = proj.rules[0];
			rule.RuleType = (int)AuditRuleType.ART_NOT_EMPTY;
			string file = Path.GetTempFileName();
			AWriter aw = new AWriter();
			Assert.True(aw.Begin(file, false, null));
			// The writer belongs to the test: Begin(aw) only writes the page head, and aw.Shutdown
			// below closes the file without End's closing tags.
			proj.html.Begin(aw);
			rule.Initialize(true);
			Assert.True(rule.Validate(new[] { "<v>" }, 1, 0, ref rep));
			Assert.False(rule.Validate(new[] { "" }, 2, 0, ref rep));
			rule.RowErrorToReport(3, "Broken row", ref rep);
			rule.Initialize(false);
			rule.Validate(new[] { "" }, 4, 0, ref rep);
			aw.Shutdown();
			string html = File.ReadAllText(file);
			// The value is HTML-encoded ('<v>' becomes &#39;&lt;v&gt;&#39;), and "<tr >" has the
			// form C3Html.TableRowBegin writes with empty attributes.
			Assert.Contains("<tr ><td>1</td><td>Name</td><td><font color=green>&#39;&lt;v&gt;&#39; is not empty</font></td></tr>", html);
			Assert.Contains("<td>2</td><td>Name</td><td><font color=red>Value is empty</font></td>", html);
			// A broken row has no column, so its cell holds &nbsp;, and its colour is quoted,
			// unlike the validation rows.
			Assert.Contains("<td>3</td><td>&nbsp;</td><td><font color=\"red\">Broken row</font></td>", html);
			// Row 4 follows Initialize(false), so its message has no font colour.
			Assert.Contains("<td>4</td><td>Name</td><td>Value is empty</td>", html);
		}

		[Fact]
		public void BrokenRowBeforeAnyValidRowGoesToTheTextReport()
		{
			FAUproject proj = NewProject("Id\tName\r\n");
			proj.rules[0].Initialize(false);
			StringBuilder rep = new StringBuilder();
			proj.rules[0].RowErrorToReport(1, "Broken row: 0 columns found, 2 columns expected", ref rep);
			// In the text format, a broken row reports only its row number, followed by " : " and
			// no column.
			Assert.Equal("Data Error, Row=1 : Broken row: 0 columns found, 2 columns expected\r\n", rep.ToString());
		}

		[Fact]
		public void NewProjectTakesItsRulesFromTheSourceFile()
		{
			// The empty third header name becomes F3, numbered from 1. The known names E-mail and
			// Zip get ART_USEFUL checks, and the unknown third column gets ART_NONE. The second
			// line is data.
			FAUproject proj = NewProject("E-mail\tZip\t\tTotal\r\n1\t2\t3\t4\r\n");
			Assert.Equal("E-mail Zip F3 Total", String.Join(" ", proj.rules));
			Assert.Equal(AuditRuleType.ART_USEFUL, proj.rules[0].type);
			Assert.Equal("E-mail", proj.rules[0].sValue1);
			Assert.Equal("ZIP code (USA)", proj.rules[1].sValue1);
			Assert.Equal(AuditRuleType.ART_NONE, proj.rules[2].type);
			// A project made from a source file starts unsaved, and the next assert shows that
			// editing a rule marks it unsaved again.
			Assert.True(proj.IsUnsaved);
			proj.IsUnsaved = false;
			proj.rules[2].Unique = true;
			Assert.True(proj.IsUnsaved);

			FAUsettings sett = new FAUsettings();
			sett.UseKnownNames = false;
			// With UseKnownNames off, the name E-mail no longer picks a check.
			Assert.Equal(AuditRuleType.ART_NONE, NewProject("E-mail\r\n", sett: sett).rules[0].type);

			proj = new FAUproject();
			proj.SourceFile = Path.GetTempFileName();
			File.WriteAllText(proj.SourceFile, "a,b,c\r\n");
			proj.FileFormat = (int)FAUproject.FileFormats.FF_SCV;
			proj.FileHasHeader = false;
			proj.ReloadColumnList(sett);
			// Without a header line, the comma-split columns are named F1 to F3.
			Assert.Equal("F1 F2 F3", String.Join(" ", proj.rules));

			File.WriteAllText(proj.SourceFile, "a;b,c\r\n");
			proj.FileFormat = (int)FAUproject.FileFormats.FF_CUSTOM;
			proj.FileSeparator = ";";
			proj.FileHasHeader = true;
			proj.ReloadColumnList(sett);
			// The custom separator ";" is the only split, so "b,c" stays one column name.
			Assert.Equal("a b,c", String.Join(" ", proj.rules));

			File.WriteAllText(proj.SourceFile, "");
			proj.ReloadColumnList(sett);
			// An empty source file still gives one column, F1.
			Assert.Equal("F1", String.Join(" ", proj.rules));
		}

		[Fact]
		public void NumberBoundsAndTypeChanges()
		{
			AuditRule rule = new AuditRule("Amount");
			rule.RuleType = (int)AuditRuleType.ART_IS_NUMBER;
			rule.Value1 = "7";
			Assert.Equal(7, rule.longValue);
			// 2.5.ToString() uses the current culture's decimal separator, so the value
			// round-trips under any culture.
			rule.Value2 = 2.5.ToString();
			Assert.Equal(2.5, rule.dValue2);
			Assert.Equal(2.5.ToString(), rule.Value2);
			// The setter rejects text that is not a number with an ArgumentException.
			ArgumentException x = Assert.Throws<ArgumentException>(() => rule.Value1 = "abc");
			Assert.Equal("Value must be a number", x.Message);

			rule.RuleSubType = (int)AuditRuleSubtype.ART_IS_VALUE_GE;
			rule.RuleType = (int)AuditRuleType.ART_IS_DATE;
			// Switching from a number to a date keeps the GE subtype, but switching to a list
			// resets it to ARS_NONE.
			Assert.Equal(AuditRuleSubtype.ART_IS_VALUE_GE, rule.subtype);
			rule.RuleType = (int)AuditRuleType.ART_FROM_LIST;
			Assert.Equal(AuditRuleSubtype.ARS_NONE, rule.subtype);
		}

		[Fact]
		public void DescriptionsForTheProjectReport()
		{
			AuditRule rule = new AuditRule("Amount");
			Assert.Equal("Do not check this column", rule.Description());
			rule.RuleType = (int)AuditRuleType.ART_IS_NUMBER;
			rule.RuleSubType = (int)AuditRuleSubtype.ART_IS_IN_RANGE;
			rule.Value1 = "1";
			rule.Value2 = "3";
			Assert.Equal("Value must be a number between 1 and 3", rule.Description());
			rule.RuleSubType = (int)AuditRuleSubtype.ART_IS_COL_GE;
			rule.LinkedColumn = 1;
			Assert.Equal("Value must be a number greater or equal than column #2", rule.Description());
			rule.RuleType = (int)AuditRuleType.ART_FROM_LIST;
			rule.Value1 = "A,B";
			rule.Unique = true;
			Assert.Equal("Value must be unique value from the list 'A,B'", rule.Description());
			// A rule made from the name Email alone describes itself as an E-mail check.
			Assert.Equal("Value must  be E-mail", new AuditRule("Email").Description());
		}

		[Fact]
		public void LocalFormatsReadTheCurrentCulturesDatesAndTimes()
		{
			CultureInfo old = Thread.CurrentThread.CurrentCulture;
			// en-US is fixed so the masks are known: M/d/yyyy gives MM/DD/YYYY, and h:mm:ss tt
			// gives HH:MM:SS PM.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			try
			{
				Assert.Equal("MM/DD/YYYY", C3Globals.LocalDateFormat());
				Assert.Equal("HH:MM:SS PM", C3Globals.LocalTimeFormat());
				AuditRule.DateFormat = C3Globals.LocalDateFormat();
				AuditRule.TimeFormat = C3Globals.LocalTimeFormat();
				DateTime when = new DateTime(2026, 12, 14, 23, 5, 9);
				FAUproject proj = NewProject("Day\tTime\r\n");
				proj.rules[0].RuleType = (int)AuditRuleType.ART_IS_DATE;
				proj.rules[1].RuleType = (int)AuditRuleType.ART_IS_TIME;
				// The row uses the culture's own "d" and "T" formats, such as 12/14/2026 and
				// 11:05:09 PM, so masks taken from the same culture accept both.
				string row = when.ToString("d") + "\t" + when.ToString("T");
				Assert.Equal("", Check(proj.rules[0], 0, row) + Check(proj.rules[1], 1, row));

				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				Assert.Equal("DD.MM.YYYY", C3Globals.LocalDateFormat());
				// The de-DE long time pattern HH:mm:ss has no tt part, so its mask has no PM.
				Assert.Equal("HH:MM:SS", C3Globals.LocalTimeFormat());
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = old;
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using Forms = System.Windows.Forms;
using Microsoft.Win32;

using common3;

namespace fauditor
{
	public class FAUproject : C3Project	{

		public enum FileFormats {  FF_TAB, FF_SCV, FF_CUSTOM };
		public enum ReportFormats { RF_HTML, RF_TEXT, RF_EXCEL };

		/// <summary>
		/// The list order follows the FileFormats values, because the names are looked up by
		/// casting the format to int.
		/// </summary>
		public List<string> FormatNames = new	List<string>();
		/// <summary>
		/// The list order follows the ReportFormats values.
		/// </summary>
		public List<string> RepFormatNames = new List<string>();

		public class Data
		{
			public string			sSourceFile;
			public string			sReportFile;
			public	string			sSeparator;
			public bool bFileHasHeader;
			public bool bNeedOpenReport;
			public FileFormats	ffFileFormat;
			public ReportFormats	rfReportFormat;
			public ObservableCollection<AuditRule> rules = new ObservableCollection<AuditRule>();

			public Data()
			{
				Clear();
			}

			public void	Clear()
			{
				// The defaults are a tab-delimited file with a header, an HTML report, and opening
				// the report afterwards.
				bFileHasHeader = bNeedOpenReport = true;
				ffFileFormat = FileFormats.FF_TAB ;
				rfReportFormat = ReportFormats.RF_HTML ;
				sSourceFile = sReportFile = sSeparator = "";
				rules.Clear();
			}
		}

		public	FAUproject() : base(Properties.Resources.ProjFilter)
		{
			FormatNames.Add("Tab-delimited File");
			FormatNames.Add("Comma Separated Values");
			FormatNames.Add("File with custom separators");
			RepFormatNames.Add("HTML Document");
			RepFormatNames.Add("Text File");
			RepFormatNames.Add("Excel Compatible File");
		}


		Data			data	=	new	Data();

		public	string			SourceFile
		{
			get { return data.sSourceFile; }
			// A property is marked unsaved and notified only when its value actually changes.
			set { if ( data.sSourceFile != value ) { IsUnsaved = true; data.sSourceFile	=	value;	OnPropertyChanged(new PropertyChangedEventArgs("SourceFile")); } }
		}

		public string ReportFile
		{
			get { return data.sReportFile; }
			set { if ( data.sReportFile != value ) { IsUnsaved = true;  data.sReportFile = value;	OnPropertyChanged(new PropertyChangedEventArgs("ReportFile")); } }
		}

		public	string	FileSeparator
		{
			get { return data.sSeparator ; }
			set { if ( data.sSeparator != value ) {  IsUnsaved = true;data.sSeparator =value;	OnPropertyChanged(new PropertyChangedEventArgs("FileSeparator")); } }
		}

		public		int FileFormat
		{
			get { return (int)data.ffFileFormat ; }
			// A change of format also changes NeedSeparator, so all properties are notified.
			set { if ((int)data.ffFileFormat  != value) { IsUnsaved = true;  data.ffFileFormat = (FileFormats)value;   NotifyAll(); } }
		}

		public		int ReportFormat
		{
			get { return (int)data.rfReportFormat; }
			set{ if ((int)data.rfReportFormat != value) { IsUnsaved = true;	data.rfReportFormat = (ReportFormats)value; OnPropertyChanged(new PropertyChangedEventArgs("ReportFormat")); } }
		}

		public System.Windows.Visibility NeedSeparator
		{
			get { return data.ffFileFormat == FileFormats.FF_CUSTOM ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed ; }
		}

		public bool FileHasHeader
		{
			get { return data.bFileHasHeader; }
			set { if (data.bFileHasHeader != value) { IsUnsaved = true; data.bFileHasHeader = value;  OnPropertyChanged(new PropertyChangedEventArgs("FileHasHeader")); } }
		}


		public bool NeedOpenReport
		{
			get { return data.bNeedOpenReport ; }
			set { if (data.bNeedOpenReport != value) { IsUnsaved = true; data.bNeedOpenReport = value;   OnPropertyChanged(new PropertyChangedEventArgs("NeedOpenReport" )); } }
		}


		public	int	nRules
		{
			get { return data.rules.Count; }
		}

		public ObservableCollection<AuditRule> rules
		{
			get { return data.rules; }
		}

		/// <summary>
		/// Writes an HTML summary of the project settings and rules to a file the user picks, then
		/// opens it.
		/// </summary>
		public override void Report(common3.C3Settings sett)
		{
			FAUsettings fs = sett as FAUsettings;
			FileDialog save = new SaveFileDialog();
			 save.Filter = Properties.Resources.HtmlFilter;
			save.Title = "Save Project Report to" ;
			if ( save.ShowDialog() != true )
				return;
			if ( html.Begin(save.FileName) )
				{
				string title = "Verification Project Report" ;
					title += " (demo)" ;
				WriteSummary(title, fs );
				// The project file row appears only when the last saved file still exists.
				if ( sett != null && File.Exists(sett.LastFile))
					ReportSummaryItem( "Project File", sett.LastFile);
				html.TableEnd();
				HtmlTableHeader("Verification Rules");
				html.TableRowBegin(true,"bgcolor=#c6c6c6");
				html.TableElemBegin("width=200");
				html.Write("Column");
				html.TableElemEnd();
				html.TableElem("Verification Rule");
				html.TableRowEnd();
				foreach ( AuditRule ar in data.rules)
					html.TableRow( ar.Name,  ar.Description() );
				html.TableEnd();
				html.End(true);
				html.View(save.FileName);
				}
		}

		void WriteSummary(string title, FAUsettings sett)
		{
			html.Paragraf( "h3", title ) ;
			HtmlTableHeader("Summary");
			html.TableRowBegin(true,"bgcolor=#c6c6c6");
			html.TableElemBegin("width=200");
			html.Write("Property");
			html.TableElemEnd();
			html.TableElem("Value");
			html.TableRowEnd();
			ReportSummaryItem("Right File Auditor Version",common3.C3Settings.log.asmb.Version.ToString() );
			ReportSummaryItem("Report Created",DateTime.Now.ToString("g"));
			ReportSummaryItem("Source File", data.sSourceFile );
			ReportSummaryItem("Source File Format", FormatNames[FileFormat] );
			if ( data.ffFileFormat == FileFormats.FF_CUSTOM )
				ReportSummaryItem("Field Sepatator", FileSeparator );
			ReportSummaryItem("Save verification report to", data.sReportFile );
			ReportSummaryItem("Verification report format", RepFormatNames[ReportFormat]);
			ReportSummaryItem("Number of rules", data.rules.Count.ToString());
			if ( sett != null )
			{
				ReportSummaryItem("Date Format", sett.defDateFormat);
				ReportSummaryItem("Time Format", sett.defTimeFormat);
				ReportSummaryItem("Show All Data Mode", sett.ShowAllData ? "Yes" : "No" );
			}
		}

		/// <summary>
		/// Starts the HTML report on the given writer. The results table header is added only when
		/// details are shown.
		/// </summary>
		void WriteHtmlHeader( AWriter aw, FAUsettings sett)
		{
			html.Begin(aw);
			string title = "File Verification Report" ;
			title += " (demo)" ;
			WriteSummary(title, sett);
			html.TableEnd();
			if ( sett.RepShowDetails )
			{
				HtmlTableHeader("Verification Results");
				html.TableRowBegin(true,"bgcolor=#c6c6c6");
				html.TableElemBegin("width=60");
				html.Write("Row");
				html.TableElemEnd();
				html.TableElemBegin("width=60");
				html.Write("Column");
				html.TableElemEnd();
				html.TableElem("Problem Description");
				html.TableRowEnd();
			}
		}

		/// <summary>
		/// Returns the field separator for the current file format, with tab as the default.
		/// </summary>
		char ColSplitter()
		{
			switch ( data.ffFileFormat )
			{
			case FileFormats.FF_SCV: return ',';
			// An empty custom separator falls back to tab, and only its first character is used.
			case FileFormats.FF_CUSTOM: if ( data.sSeparator.Length > 0 ) return data.sSeparator[0];
				break;
			default: break;
			}
			return '\t';
		}
		
		long	nRows;
		long	ErrorCnt;
		long	ValueCnt;
		StringBuilder	rep = new StringBuilder(64*1024);

		int[]	errCounter;

		/// <summary>
		/// Checks the source file row by row against the rules and writes the report. Output is
		/// buffered in rep and flushed in chunks. Progress and cancellation go through bgw when it
		/// is supplied.
		/// </summary>
		public void Run(System.ComponentModel.BackgroundWorker bgw, FAUsettings sett )
		{
			if ( !File.Exists(SourceFile )) {
				msgResult = String.Format("Could not find source file: {0}", SourceFile);
				System.Windows.MessageBox.Show(msgResult ,Properties.Resources.Warning, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand ) ;
				return;
			}
			if ( ReportFile.Length == 0 )
			{
				msgResult = "Report file must be specified.";
				System.Windows.MessageBox.Show( msgResult, Properties.Resources.Warning, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
				return;
			}
			// Counters and the buffer are reset, so a second run on the same project starts fresh.
			nRows = ErrorCnt = ValueCnt = 0;
			rep.Length = 0;
			AWriter aw = new AWriter();
			errCounter = new int[data.rules.Count];
			for ( int i = 0; i < data.rules.Count; i++ )
				errCounter[i] = 0;

			try
				{
				FileInfo fi = new FileInfo(SourceFile);
				long maxRows = 0;
				long portion = 0;
				long charCnt = 0;

				char[] charsToTrim = {'\r','\n'};
				char FldSep = ColSplitter();
				// The rules write through static state, so it must be set before any rule is
				// initialized or validated.
				AuditRule.proj = this;
				AuditRule.bNoDetails = !sett.RepShowDetails;

				using (StreamReader sr = new StreamReader(SourceFile ) )
				{
					// The header line is skipped, so nRows counts data rows only.
					if ( FileHasHeader )
						sr.ReadLine();
					// The report file is opened only after the source is open. If it fails,
					// nothing has been written.
					if ( false == aw.Begin(ReportFile,false,C3Settings.log) )
					{
						msgResult = String.Format("Write error for '{0}' : {1}", ReportFile, aw.errorText);
						System.Windows.MessageBox.Show( msgResult, Properties.Resources.Warning, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
						sr.Close();
						return;
					}
					// The spreadsheet format gets a tab-separated header row. The HTML header is
					// written directly through the writer.
					if ( data.rfReportFormat == ReportFormats.RF_EXCEL )
						rep.Append("Row\tColumn\tError\r\n");
					if ( data.rfReportFormat == ReportFormats.RF_HTML )
						WriteHtmlHeader(aw, sett);
					// Rules are initialized after the report header, just before scanning.
					for ( int i = 0; i < data.rules.Count; i++ )
						data.rules[i].Initialize( sett!= null && sett.ShowAllData );
					DateTime since = DateTime.Now;
					String line;
					while ( (line = sr.ReadLine()) != null )
					{
						charCnt += line.Length;
						// After 25 rows, the average line length gives an estimate of the total
						// row count. Example: a 1,000,000-char file with 500 chars in 25 rows
						// gives 1000000/500*25 = 50000 rows. Line breaks are not counted, so the
						// estimate runs high.
						if ( ++nRows == 25 && charCnt > 0 )
						{
							maxRows = fi.Length/ charCnt*25;
							portion = maxRows/100;
						}
						// Cancellation and progress are checked only once every "portion" rows.
						// Until the estimate exists, or for files under 100 estimated rows,
						// portion is 0 and nothing is reported.
						if ( bgw != null && portion > 0 && nRows % portion == 0 )
						{
							if (bgw.CancellationPending ) 
							{
								aw.Shutdown();
								return;
							}
							// The estimate can be below the real count, so the percentage is
							// capped at 100.
							int progr = (int)(nRows*100/maxRows); 
							if ( progr > 100 )
								progr = 100;
							bgw.ReportProgress(progr);
						}
						string[] elems = line.TrimEnd(charsToTrim).Split(FldSep);
						int cnt = elems.Length;
						// An empty line splits into one empty string, and it is counted as zero
						// columns.
						if ( cnt == 1 && elems[0].Length == 0 )
							cnt = 0;
						// Any row whose column count differs from the rule count is reported once
						// as broken, and its values are not checked. If there are no rules, broken
						// rows go unreported.
						if ( cnt != data.rules.Count ) 
						{
							// Broken-row messages go through the first rule, because the writer is
							// a rule instance and needs a rule to call.
							if ( data.rules.Count > 0 )
								data.rules[0].RowErrorToReport(nRows,String.Format("Broken row: {0} column{1} found, {2} column{3} expected", cnt, cnt == 1 ? "" : "s", data.rules.Count, data.rules.Count == 1 ? "" : "s"), ref rep );
						}
						else
						{
							for ( int i = 0; i < elems.Length; i++	)
							{
								if (!AuditValue(i, elems))
								{
									errCounter[i]++;
									ErrorCnt++;
								}
								ValueCnt++;
							}
							// Buffered output is flushed at 48 KB, which leaves 16 KB of headroom
							// below the 64 KB initial capacity.
							if (rep.Length >= 64*1024-16*1024 )
							{
								aw.Write(rep);
								rep = new StringBuilder(64*1024);
							}
							// The run stops early once more than 50 rows are read and at least 10
							// errors are found. Broken rows do not count toward this.
							if ( nRows >50 && ErrorCnt >= 10 )
								break; 
						}
					}
					// Only the HTML format gets a closing table and totals. The text and
					// spreadsheet formats end with the buffered rows.
					if ( data.rfReportFormat == ReportFormats.RF_HTML )
					{
						if ( sett.RepShowDetails )
							html.TableEnd();
						if ( sett.RepShowTotals )
						{
							HtmlTableHeader("Totals");
							html.TableRowBegin(true,"bgcolor=#c6c6c6");
							html.TableElemBegin("width=200");
							html.Write("Property");
							html.TableElemEnd();
							html.TableElem("Value");
							html.TableRowEnd();
							ReportSummaryItem("Scanned Rows", nRows.ToString() ); 
							ReportSummaryItem("Verified Values Rows", ValueCnt.ToString() ); 
							ReportSummaryItem("Problems",ErrorCnt.ToString());
							for ( int i = 0; i < data.rules.Count; i++ )
							{
								AuditRule r = data.rules[i];
								if ( r.type == AuditRuleType.ART_NONE )
									continue;
								// The percentage is taken over all scanned rows, broken ones
								// included. If nRows is 0 the result is NaN.
								ReportSummaryItem(String.Format("Field '{0}", r.Name),String.Format("{0} errors or {1:F2}% of {2} values", errCounter[i], 100.0*errCounter[i]/nRows, nRows)); 
							}
							html.TableEnd();
						}
						html.End(true);
					}
					if ( rep.Length > 0 )
						aw.Write(rep);
					TimeSpan	ts = DateTime.Now - since;
					aw.Shutdown();
					sr.Close();
					string speedinfo = ts.TotalMilliseconds > 0 ? String.Format("  {0:N0} rows/sec.", nRows*1000.0/ts.TotalMilliseconds ) : "";
					string probinfo =  String.Format( "{0} errors found.", ErrorCnt > 0 ?  ErrorCnt.ToString() : "no");
					msgResult = String.Format("Done. {0} rows, {1}{2}", nRows, probinfo, speedinfo);
					if ( data.bNeedOpenReport )
						System.Diagnostics.Process.Start(ReportFile);
				}
			}
			catch (Exception x)
			{
				aw.Shutdown();
				C3Settings.log.Write(msgResult = x.Message);
			}
		}

		/// <summary>
		/// A column with no rule, or a null rule, counts as passed.
		/// </summary>
		private bool AuditValue(int idx, string[] columns)
		{
			if ( idx >= data.rules.Count ) 
				return true;
			AuditRule ar = data.rules[idx];
			if ( ar == null )
				return true;
			return ar.Validate(columns, nRows, idx, ref rep);
		}

		/// <summary>
		/// Rebuilds the rules from the first line of the source file, giving one rule per column.
		/// Without a header, or for a column whose header is empty, the names become F1, F2 and so
		/// on by column number.
		/// </summary>
		public void ReloadColumnList(FAUsettings sett)
		{
			data.rules.Clear();
			if ( File.Exists(SourceFile) )
			{
				using (StreamReader sr = new StreamReader(SourceFile ) ) 
				{
					// An empty source file reads as one empty line.
					String line = sr.ReadLine() ?? "";
					char[] charsToTrim = {'\r','\n'};
					line = line.TrimEnd(charsToTrim);
					string[] cols = line.Split(ColSplitter());
					for ( int i = 0; i < cols.Length; i++ )
					{
						string col = FileHasHeader && cols[i].Length > 0 ? cols[i]  : String.Format("F{0}",i+1);
						AuditRule arule;
						if ( sett.UseKnownNames ) 
							arule = new AuditRule(col);
						else {
							arule = new AuditRule();
							arule.Name = col;
						}
						if ( arule.Name.Length > 0 )
						{
							data.rules.Add(arule);
							// Every rule gets an ItemChanged subscription, so edits to it mark the
							// project changed. DoLoad does the same for loaded rules.
							data.rules[data.rules.Count - 1].PropertyChanged += new PropertyChangedEventHandler(ItemChanged);
						}
					}
					IsUnsaved = true;
					NotifyAll();
				}
			}
		}

		public override void	 Clear()
		{
			data.Clear();
			base.Clear();
		}

		/// <summary>
		/// If serialization fails, the partly written file is deleted. The file name is returned
		/// either way.
		/// </summary>
		protected override string DoSave(string	FileName, bool IsNew)
		{
			try
			{
				if ( xmlgen == null )
					xmlgen = new XmlSerializer(typeof(Data));
				using ( StreamWriter	sw = new StreamWriter(FileName) )
					xmlgen.Serialize(sw, data);
				IsUnsaved = false;
			}
			catch	(Exception x)
			{
				if ( File.Exists(FileName))
					File.Delete(FileName);
				System.Windows.MessageBox.Show(x.ToString(),x.Message);
			}
			return FileName;
		}

		protected override string DoLoad(string	FileName)
		{
			try
			{
				if ( xmlgen == null )
					xmlgen = new XmlSerializer(typeof(Data));
				// DTD processing and external resolution are switched off for project XML.
				using ( StreamReader	sr = new	StreamReader(FileName) )
					data	=	(Data)xmlgen.Deserialize(XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
				for ( int i = 0; i < data.rules.Count; i++ )
					data.rules[i].PropertyChanged += new PropertyChangedEventHandler(ItemChanged);
				IsUnsaved = false;
				// An empty property name tells bindings that every property has changed.
				OnPropertyChanged(new PropertyChangedEventArgs("")); 
			}
			catch ( UnauthorizedAccessException x ) 
			{
				System.Windows.MessageBox.Show(x.ToString(),x.Message);
				// An empty return value signals that loading failed.
				return "";
			}
			catch ( IOException x ) 
			{	
				System.Windows.MessageBox.Show(x.ToString(),x.Message);
				return "";
			}
			catch	(Exception x)
			{
				System.Windows.MessageBox.Show(x.ToString(),x.Message);
				return "";
			}
			return FileName;
		}

		public string ColumnName(int idx)
		{
			if ( idx < 0 || idx >= data.rules.Count )
				return "";
			return data.rules[idx].Name;
		}

		public ReportFormats GetReportFormat()
		{
			return data.rfReportFormat;
		}

	};

}

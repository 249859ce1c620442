/*
 * Main window of a WPF file-auditing tool: the constructor loads settings and project, applies
 * command-line options, fills in missing date and time formats from the locale, and binds lists to
 * the project's rules and format names. Audits run on the inherited background worker: Exec
 * reloads the column list when needed, DoRun passes the formats to AuditRule and calls
 * project.Run, and DoRunComplete shows the outcome. CheckAndReload keeps the rules in step with
 * the source file recorded in settings.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.Win32;
using common3;
using C3 = common3.C3Globals;
using S = common3.Strings;

namespace fauditor
{
    public partial class MainWindow : common3.C3MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();

            base.Initialize(Properties.Resources.PrName,
                Properties.Resources.ProductURL,
                Properties.Resources.SupportMail,
                Properties.Resources.DemoLimitation);

			sett = new FAUsettings();
			proj = new FAUproject();

			RestorePosition();
			CmdLine();

			// Saving right away means the locale-derived formats are stored and stay fixed on
			// later starts.
			if (settings.defDateFormat.Length == 0 || settings.defTimeFormat.Length == 0)
			{
				settings.defDateFormat = C3.LocalDateFormat();
				settings.defTimeFormat = C3.LocalTimeFormat();
				settings.Save();
			}
			ReloadRecentFile();
			Settings.DataContext = sett;

			DateFormat.ItemsSource = C3Settings.DateFormats;
			TimeFormat.ItemsSource = C3Settings.TimeFormats;
			DataContext = project;

			ColumnList.ItemsSource = project.rules;
			SelColumn.ItemsSource = project.rules;
			
			FileFormats.ItemsSource = project.FormatNames;
			ReportFormats.ItemsSource = project.RepFormatNames;
			CheckTypes.ItemsSource = AuditRuleTypeList.list;
			CheckSubtypes.ItemsSource = AuditRuleTypeList.sublist;
			SelValueType.ItemsSource = AuditRuleTypeList.typelist;


            // Setup Do/RunComplete Event
            bgw.DoWork += DoRun;
            // Handlers are attached before the bRun check below, so a run started from the
            // constructor still reports progress and completion.
            bgw.RunWorkerCompleted += DoRunComplete;
            bgw.ProgressChanged += DoRunProgress;

			SetTitle();

			if (bRun)
				Exec(null, null);
        }
		private FAUsettings settings { get { return (FAUsettings)sett; } }
		private FAUproject project { get { return (FAUproject)proj; } }
		private bool inCheck = false;
		/// <summary>
		/// Reloads only when the source file differs from the last one in settings
		/// (case-insensitive compare) or there are no rules, and returns true only when it
		/// reloaded. The inCheck flag keeps a nested call from starting a second reload.
		/// </summary>
		private bool CheckAndReload()
		{
			if (!inCheck)
			{
				if (string.Compare(sett.LastSourceFile, project.SourceFile, true) != 0 || project.nRules == 0)
				{
					inCheck = true;
					sett.LastSourceFile = project.SourceFile;
					sett.Save();
					project.ReloadColumnList(settings);
					inCheck = false;
					return true;
				}
			}
			return false;
		}
		private void PageChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Tab 1 is the page that shows the rules, so the list is refreshed on entry and its
			// first item is selected if none is.
			if (Tabs.SelectedIndex == 1 && CheckAndReload())
				if (ColumnList.SelectedIndex < 0 && project.nRules > 0)
					ColumnList.SelectedIndex = 0;
		}
		void Exec(object sender, ExecutedRoutedEventArgs e)
		{
			isInRun = true;
			CheckAndReload();
			mProgress.Visibility = Visibility.Visible;
			bgw.RunWorkerAsync(proj);
		}
 		void DoRun(object sender, DoWorkEventArgs e)
		{
			// The formats are static on AuditRule, so they are set before project.Run reads them.
			AuditRule.DateFormat = settings.defDateFormat;
			AuditRule.TimeFormat = settings.defTimeFormat;
			project.Run(bgw, settings);
			// Setting e.Cancel makes DoRunComplete see e.Cancelled and show "Cancelled".
			if (bgw.CancellationPending) e.Cancel = true;
        }
		void DoRunComplete(object sender, RunWorkerCompletedEventArgs e)
		{
			mProgress.Visibility = Visibility.Hidden;
			isInRun = false;
            // The status shows "Cancelled" first, then any error message, and otherwise the
            // project's result message. The same text goes to the log.
            C3Settings.log.Write(Ready.Text = e.Cancelled ? "Cancelled" : e.Error != null ? e.Error.Message : proj.msgResult);
			// isInRun has just changed, so command availability is re-evaluated.
			CommandManager.InvalidateRequerySuggested();
			if (bFirstRun)
				ShowLimitation();
			if (bQuit)
				Close();
		}
		void DoRunProgress(object sender, ProgressChangedEventArgs e)
		{
			// A ProgressPercentage of 42 shows "42 %" and moves the bar to 42.
			Ready.Text = String.Format("{0} %", e.ProgressPercentage);
			mProgress.Value = e.ProgressPercentage;
		}

		private void CanViewSourceFile(object sender, CanExecuteRoutedEventArgs e)
		{
			// Disabled until a project exists and its source file exists on disk.
			e.CanExecute = proj != null && File.Exists(project.SourceFile);
		}
        private void ViewSourceFile(object sender, RoutedEventArgs e)
        {
            Process.Start(project.SourceFile);
        }
		private void CanViewReport(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = proj != null && File.Exists(project.ReportFile);
		}
		private void ViewReport(object sender, RoutedEventArgs e)
		{
			Process.Start(project.ReportFile);
		}
		/// <summary>
		/// After a load, the lists are rebound to the current rules. The loaded source is recorded
		/// as the last one, so CheckAndReload will not reload over the loaded rules unless there
		/// are none.
		/// </summary>
		protected override void PostLoadAction()
		{
			sett.LastSourceFile = project.SourceFile;
			ColumnList.ItemsSource = project.rules;
			SelColumn.ItemsSource = project.rules;
			if (ColumnList.SelectedIndex < 0 && project.nRules > 0)
				ColumnList.SelectedIndex = 0;
		}

		private void OnHelp(object sender, ExecutedRoutedEventArgs e)
		{
			string topic;
			// Tab 1 maps to the audit topic, tab 2 to settings, and any other tab to the index
			// page.
			switch (Tabs.SelectedIndex)
			{
				case 1: topic="audit.html"; break;
				case 2: topic="settings.html"; break;
				default: topic="index.html"; break;
			}
			System.Windows.Forms.Help.ShowHelp(null, C3Settings.HelpFile, topic);
		}

        private void SelectSourceFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fd = new OpenFileDialog();
			// The comma-separated format selects the CSV filter; any other format uses the text filter.
			fd.Filter = project.FileFormat == (int)FAUproject.FileFormats.FF_SCV ? Properties.Resources.CSVFilter : Properties.Resources.TextFilter;
            fd.Title = "Select Source Data File";
            if (fd.ShowDialog() == true)
                project.SourceFile = fd.FileName;
        }
        private void SelectReportFile(object sender, RoutedEventArgs e)
        {
            SaveFileDialog fd = new SaveFileDialog();
			// Any report format not listed here leaves the dialog's filter unset.
			switch (project.GetReportFormat())
			{
				case FAUproject.ReportFormats.RF_HTML:	
					fd.Filter = Properties.Resources.HtmlFilter; break;
				case FAUproject.ReportFormats.RF_TEXT:
					fd.Filter = Properties.Resources.TextFilter; break;
				case FAUproject.ReportFormats.RF_EXCEL:
					fd.Filter = Properties.Resources.ExcelFilter; break;
			}
            fd.Title = "Save Report to";
            if (fd.ShowDialog() == true)
                project.ReportFile = fd.FileName;
        }
    }

	/// <summary>
	/// Routed commands for opening the source file and the report, with CanViewSourceFile and
	/// CanViewReport deciding when they are enabled.
	/// </summary>
	public static class AuditorCmds
	{
		public static RoutedUICommand CmdViewSource = new RoutedUICommand("ViewSourceFile", "ViewSourceFile", typeof(AuditorCmds));
		public static RoutedUICommand CmdViewReport = new RoutedUICommand("ViewReport", "ViewReport", typeof(AuditorCmds));
	}
}

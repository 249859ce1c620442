using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace common3
{
	/// <summary>
	/// Base class of a program's main window: the project file commands, the command line, the
	/// window position, the log, help and product commands, and the background run.
	/// </summary>
	public class C3MainWindow : Window
	{
		protected C3Settings sett;
		protected C3Project proj;
		protected BackgroundWorker bgw = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
		protected bool bRun;				// /run on the command line: run the project at start
		protected bool bQuit;				// /quit on the command line: close after the run
		protected bool bFirstRun = true;	// the demo limitation is not shown yet
		protected bool isInRun;

		private string prName;
		private string productURL;
		private string supportMail;
		private string demoLimitation;

		public void Initialize(string prName, string productURL, string supportMail, string demoLimitation)
		{
			this.prName = prName;
			this.productURL = productURL;
			this.supportMail = supportMail;
			this.demoLimitation = demoLimitation;
		}

		/// <summary>
		/// The position is saved back when the window closes.
		/// </summary>
		protected void RestorePosition()
		{
			if (sett.WindowWidth > 0 && sett.WindowHeight > 0)
			{
				Left = sett.WindowLeft;
				Top = sett.WindowTop;
				Width = sett.WindowWidth;
				Height = sett.WindowHeight;
			}
		}

		/// <summary>
		/// Opens a project file named on the command line; /run sets bRun and /quit sets bQuit.
		/// </summary>
		protected void CmdLine()
		{
			string[] args = Environment.GetCommandLineArgs();
			for (int i = 1; i < args.Length; i++)
			{
				if (String.Compare(args[i], "/run", true) == 0)
					bRun = true;
				else if (String.Compare(args[i], "/quit", true) == 0)
					bQuit = true;
				else if (File.Exists(args[i]))
					OpenProject(args[i]);
			}
		}

		/// <summary>
		/// Opens the last project, unless the command line opened one.
		/// </summary>
		protected void ReloadRecentFile()
		{
			if (proj.ProjectFile.Length == 0 && File.Exists(sett.LastFile))
				OpenProject(sett.LastFile);
		}

		protected void SetTitle()
		{
			Title = proj.ProjectFile.Length > 0 ? String.Format("{0} - {1}", prName, Path.GetFileName(proj.ProjectFile)) : prName;
		}

		/// <summary>
		/// Shown once, after the first run.
		/// </summary>
		protected void ShowLimitation()
		{
			bFirstRun = false;
			MessageBox.Show(this, demoLimitation, prName, MessageBoxButton.OK, MessageBoxImage.Information);
		}

		/// <summary>
		/// Called after a project is opened and after a new one is started.
		/// </summary>
		protected virtual void PostLoadAction()
		{
		}

		private void OpenProject(string fileName)
		{
			if (proj.Load(fileName).Length > 0)
			{
				sett.LastFile = fileName;
				PostLoadAction();
				SetTitle();
			}
		}

		private void SaveProject(string fileName, bool isNew)
		{
			sett.LastFile = proj.Save(fileName, isNew);
			SetTitle();
		}

		/// <summary>
		/// Returns false when the user cancels, or when a project he wants saved is not.
		/// </summary>
		private bool AskSave()
		{
			if (!proj.IsUnsaved)
				return true;
			switch (MessageBox.Show(this, Strings.SaveChanges, prName, MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
			{
				case MessageBoxResult.Yes:
					Save(this, null);
					return !proj.IsUnsaved;
				case MessageBoxResult.No:
					return true;
			}
			return false;
		}

		protected void Open(object sender, ExecutedRoutedEventArgs e)
		{
			if (!AskSave())
				return;
			OpenFileDialog fd = new OpenFileDialog();
			fd.Filter = proj.Filter;
			fd.Title = Strings.OpenProject;
			if (fd.ShowDialog(this) == true)
				OpenProject(fd.FileName);
		}

		protected void Save(object sender, ExecutedRoutedEventArgs e)
		{
			if (proj.ProjectFile.Length == 0)
				SaveAs(sender, e);
			else
				SaveProject(proj.ProjectFile, false);
		}

		protected void SaveAs(object sender, ExecutedRoutedEventArgs e)
		{
			SaveFileDialog fd = new SaveFileDialog();
			fd.Filter = proj.Filter;
			fd.Title = Strings.SaveProjectAs;
			fd.FileName = proj.ProjectFile;
			if (fd.ShowDialog(this) == true)
				SaveProject(fd.FileName, true);
		}

		protected void NewProject(object sender, ExecutedRoutedEventArgs e)
		{
			if (!AskSave())
				return;
			proj.Clear();
			sett.LastFile = "";
			PostLoadAction();
			SetTitle();
		}

		protected void CanExec(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !isInRun;
		}

		protected void CanExecBreak(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = isInRun;
		}

		protected void ExecBreak(object sender, ExecutedRoutedEventArgs e)
		{
			bgw.CancelAsync();
		}

		protected void CloseApp(object sender, ExecutedRoutedEventArgs e)
		{
			Close();
		}

		protected void ViewLog(object sender, ExecutedRoutedEventArgs e)
		{
			if (File.Exists(C3Settings.log.FileName))
				Process.Start(C3Settings.log.FileName);
		}

		protected void TruncateLog(object sender, ExecutedRoutedEventArgs e)
		{
			if (MessageBox.Show(this, Strings.TruncateLog, prName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
				C3Settings.log.Truncate();
		}

		protected void About(object sender, ExecutedRoutedEventArgs e)
		{
			MessageBox.Show(this, String.Format(Strings.AboutText, prName, C3Settings.log.asmb.Version), String.Format(Strings.About, prName), MessageBoxButton.OK, MessageBoxImage.Information);
		}

		protected void EMail(object sender, ExecutedRoutedEventArgs e)
		{
			Process.Start(supportMail);
		}

		protected void OrderNow(object sender, ExecutedRoutedEventArgs e)
		{
			Process.Start(productURL);
		}

		protected void WebSite(object sender, ExecutedRoutedEventArgs e)
		{
			Process.Start(productURL);
		}

		protected void ProjectReport(object sender, ExecutedRoutedEventArgs e)
		{
			proj.Report(sett);
		}

		/// <summary>
		/// Shows the error of a binding that refused a value, such as text for a number.
		/// </summary>
		protected void OnValidationError(object sender, ValidationErrorEventArgs e)
		{
			if (e.Action == ValidationErrorEventAction.Added)
				MessageBox.Show(this, e.Error.ErrorContent.ToString(), Strings.ValueError, MessageBoxButton.OK, MessageBoxImage.Warning);
		}

		/// <summary>
		/// An unsaved project asks to be saved first; the window position and the settings are saved.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (!AskSave())
			{
				e.Cancel = true;
				return;
			}
			Rect pos = WindowState == WindowState.Normal ? new Rect(Left, Top, Width, Height) : RestoreBounds;
			sett.WindowLeft = pos.Left;
			sett.WindowTop = pos.Top;
			sett.WindowWidth = pos.Width;
			sett.WindowHeight = pos.Height;
			sett.Save();
			base.OnClosing(e);
		}
	}
}

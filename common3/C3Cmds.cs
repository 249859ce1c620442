/*
 * Holds the routed commands a program's window can bind to its handlers. Each command's text and
 * name are the same word, and C3Cmds is the owner type. C3MainWindow provides handlers with
 * matching names for ViewLog, TruncateLog, About, EMail, OrderNow, WebSite and ProjectReport.
 */
using System.Windows.Input;

namespace common3
{
	/// <summary>
	/// The commands that every program's window binds.
	/// </summary>
	public static class C3Cmds
	{
		public static RoutedUICommand CmdRun = new RoutedUICommand("Run", "Run", typeof(C3Cmds));
		/// <summary>
		/// C3MainWindow's CanExecBreak enables this only while isInRun is set, and ExecBreak calls
		/// CancelAsync, which only requests that the background worker stop.
		/// </summary>
		public static RoutedUICommand CmdBreak = new RoutedUICommand("Break", "Break", typeof(C3Cmds));
		public static RoutedUICommand CmdViewLog = new RoutedUICommand("ViewLog", "ViewLog", typeof(C3Cmds));
		public static RoutedUICommand CmdTruncateLog = new RoutedUICommand("TruncateLog", "TruncateLog", typeof(C3Cmds));
		public static RoutedUICommand CmdAbout = new RoutedUICommand("About", "About", typeof(C3Cmds));
		public static RoutedUICommand CmdEMail = new RoutedUICommand("EMail", "EMail", typeof(C3Cmds));
		public static RoutedUICommand CmdOrderNow = new RoutedUICommand("OrderNow", "OrderNow", typeof(C3Cmds));
		public static RoutedUICommand CmdWebSite = new RoutedUICommand("WebSite", "WebSite", typeof(C3Cmds));
		public static RoutedUICommand CmdProjectReport = new RoutedUICommand("ProjectReport", "ProjectReport", typeof(C3Cmds));
	}
}

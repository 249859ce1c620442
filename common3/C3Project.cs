using System.ComponentModel;
using System.Xml.Serialization;

namespace common3
{
	/// <summary>
	/// Base class of a program's project: the project file, its unsaved state, change notices
	/// and the HTML writer of its reports.
	/// </summary>
	public abstract class C3Project : INotifyPropertyChanged
	{
		/// <summary>
		/// The file-dialog filter of project files.
		/// </summary>
		public string Filter;
		/// <summary>
		/// The project file that is open, empty for a new project.
		/// </summary>
		public string ProjectFile = "";
		public bool IsUnsaved;
		/// <summary>
		/// How the last run ended.
		/// </summary>
		public string msgResult = "";
		public C3Html html = new C3Html();
		protected XmlSerializer xmlgen;

		public C3Project(string filter)
		{
			Filter = filter;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

		/// <summary>
		/// An empty property name tells bindings that every property has changed.
		/// </summary>
		public void NotifyAll()
		{
			OnPropertyChanged(new PropertyChangedEventArgs(""));
		}

		/// <summary>
		/// Subscribed to the project's items, so an edit to one marks the project unsaved.
		/// </summary>
		public void ItemChanged(object sender, PropertyChangedEventArgs e)
		{
			IsUnsaved = true;
		}

		public virtual void Clear()
		{
			ProjectFile = "";
			IsUnsaved = false;
			NotifyAll();
		}

		public abstract void Report(C3Settings sett);
		protected abstract string DoSave(string fileName, bool isNew);
		/// <summary>
		/// Returns the file name, or an empty string when loading failed.
		/// </summary>
		protected abstract string DoLoad(string fileName);

		public string Load(string fileName)
		{
			string loaded = DoLoad(fileName);
			if (loaded.Length > 0)
				ProjectFile = loaded;
			return loaded;
		}

		public string Save(string fileName, bool isNew)
		{
			return ProjectFile = DoSave(fileName, isNew);
		}

		/// <summary>
		/// A heading, then the table that the caller's rows fill and TableEnd closes.
		/// </summary>
		public void HtmlTableHeader(string title)
		{
			html.Paragraf("h4", title);
			html.Write("<table border=1 cellspacing=0 cellpadding=3 width=\"100%\">\r\n");
		}

		public void ReportSummaryItem(string name, string value)
		{
			html.TableRow(name, value);
		}
	}
}

/*
 * Application entry class; the constructor passes the product name, a short code and licence
 * settings to the base application's Initialize.
 */
using System.Windows;
using fauditor.Properties;

namespace fauditor
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App: common3.C3Application
	{
		public App(): base()
		{
			Initialize(fauditor.Properties.Resources.PrName, "rfaud", common3.LicData.SPRODUCT.SP_AU, common3.LicData.LICTYPE.LT_WINDOWS_FULL, common3.LicData.SERVLEVEL.SL_NONE);
		}
	}
}

namespace common3
{
	/// <summary>
	/// Product, licence type and service level that a program names when it starts.
	/// </summary>
	public class LicData
	{
		public enum SPRODUCT { SP_AU };
		public enum LICTYPE { LT_WINDOWS_FULL };
		public enum SERVLEVEL { SL_NONE };
	}
}

using Alnotor.Warehouse;

namespace Alnotor.Infrastructure
{
	public static class PathConfiguration
	{
		/// <summary>
		/// The program folder.
		/// </summary>
		public static string MainPath
		{
			get { return Alnotor.Common.Helper.GetCurrentDirectory(); }
		}

		/// <summary>
		/// The open base's documents path, or null when no base is open.
		/// </summary>
		public static string ConfigurationPath
		{
			get { return MainApp.CurrentApp == null ? null : MainApp.CurrentApp.GetDocumentsPath(); }
		}
	}
}

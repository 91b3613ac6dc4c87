namespace Alnotor.Common
{
	public static class Helper
	{
		/// <summary>
		/// The folder of WHClient.exe.
		/// </summary>
		public static string GetCurrentDirectory()
		{
			return System.IO.Path.GetDirectoryName(typeof(Helper).Assembly.Location);
		}
	}
}

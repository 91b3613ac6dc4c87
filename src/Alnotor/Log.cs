using System;
using System.IO;

namespace Alnotor
{
	/// <summary>
	/// The program's log: log.txt in the program folder.
	/// </summary>
	public static class Log
	{
		private static readonly object sync = new object();

		/// <summary>
		/// Appends the text with the time.
		/// </summary>
		public static void Write(string text)
		{
			lock (sync)
			{
				File.AppendAllText(Path.Combine(Alnotor.Common.Helper.GetCurrentDirectory(), "log.txt"),
					DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + System.Environment.NewLine);
			}
		}

		public static void Write(Exception e)
		{
			Write(e.ToString());
		}

		public static void Write(string text, Exception e)
		{
			Write(text + ": " + e);
		}
	}
}

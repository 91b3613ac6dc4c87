// Stand-in for the programs that WHClient starts: the browser (IExplore.exe) and the updater
// (Alnotor.UpdateClient.exe). Each appends its name and arguments to launched.log in its folder
// and exits.
using System;
using System.IO;

namespace Alnotor.Stubs
{
	public static class Launched
	{
		public static void Main(string[] args)
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			File.AppendAllText(Path.Combine(folder, "launched.log"), AppDomain.CurrentDomain.FriendlyName + " " + string.Join(" ", args) + System.Environment.NewLine);
		}
	}
}

using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Alnotor
{
	/// <summary>
	/// Language resources: the translations of the UI strings and the built-in images.
	/// </summary>
	public static class LR
	{
		private static Dictionary<string, string> translations = new Dictionary<string, string>();

		/// <summary>
		/// Loads the "source=translation" lines of the file in place of the earlier ones. A missing
		/// file means no translations.
		/// </summary>
		public static void Initialize(string path)
		{
			Dictionary<string, string> loaded = new Dictionary<string, string>();
			if (File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					int i = line.IndexOf('=');
					if (i > 0)
					{
						loaded[line.Substring(0, i)] = line.Substring(i + 1);
					}
				}
			}
			translations = loaded;
		}

		/// <summary>
		/// The translation of the text, or the text itself when it has none.
		/// </summary>
		public static string Get(string text)
		{
			string translation;
			return text != null && translations.TryGetValue(text, out translation) ? translation : text;
		}

		/// <summary>
		/// The built-in image of the name (such as "logotype.png"), or null when there is none.
		/// </summary>
		public static Image GetImage(string name)
		{
			Stream stream = typeof(LR).Assembly.GetManifestResourceStream(name);
			return stream == null ? null : new Bitmap(stream);
		}
	}
}

using System.Drawing;
using System.IO;

namespace Alnotor.Warehouse.Compact.Forms
{
	/// <summary>
	/// Images that replace the built-in ones for a rebranded program or base.
	/// </summary>
	public static class Rebranding
	{
		/// <summary>
		/// The image "name.png" in the folder, or null when there is none.
		/// </summary>
		public static Image TryGetImageFile(string name, string folder)
		{
			string path = Path.Combine(folder, name + ".png");
			return File.Exists(path) ? new Bitmap(path) : null;
		}
	}
}

using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Alnotor.CompactForms
{
	public delegate void OnDirectionCallback(string url, string actionType);

	/// <summary>
	/// A label whose http(s) links raise OnUrlDirection when clicked.
	/// </summary>
	public class TextBlock : LinkLabel
	{
		private static readonly Regex urlPattern = new Regex(@"https?://[^\s""'<>]*[^\s""'<>.,:;!?)]");

		/// <summary>
		/// Raised with the url of the clicked link and the action "open".
		/// </summary>
		public static event OnDirectionCallback OnUrlDirection;

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Links.Clear();
			foreach (Match match in urlPattern.Matches(Text))
			{
				Links.Add(match.Index, match.Length, match.Value);
			}
		}

		protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
		{
			base.OnLinkClicked(e);
			if (OnUrlDirection != null)
			{
				OnUrlDirection((string)e.Link.LinkData, "open");
			}
		}
	}
}

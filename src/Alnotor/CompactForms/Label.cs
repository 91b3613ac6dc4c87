using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alnotor.CompactForms
{
	/// <summary>
	/// A label that takes the height of its text wrapped to its width.
	/// </summary>
	public class Label : System.Windows.Forms.Label
	{
		/// <summary>
		/// The height of the text wrapped to the label's width.
		/// </summary>
		public int RealHeight
		{
			get { return TextRenderer.MeasureText(Text, Font, new Size(Width, int.MaxValue), TextFormatFlags.WordBreak).Height; }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Height = RealHeight;
		}
	}
}

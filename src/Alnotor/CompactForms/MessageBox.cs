using System.Drawing;
using System.Windows.Forms;

namespace Alnotor.CompactForms
{
	/// <summary>
	/// A message box whose buttons carry the caller's texts.
	/// </summary>
	public static class MessageBox
	{
		public static DialogResult Show(string text)
		{
			return Show(text, "", MessageBoxButtons.OK, new string[] { "OK" }, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Shows the text with a button for each result of buttons, labelled with buttonTexts in
		/// order, and returns the result of the pressed one.
		/// </summary>
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, string[] buttonTexts, MessageBoxDefaultButton defaultButton)
		{
			DialogResult[] results;
			switch (buttons)
			{
				case MessageBoxButtons.OKCancel: results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
				case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
				case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
				case MessageBoxButtons.YesNo: results = new[] { DialogResult.Yes, DialogResult.No }; break;
				case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
				default: results = new[] { DialogResult.OK }; break;
			}
			using (Form dialog = new Form())
			{
				dialog.Text = caption;
				dialog.ControlBox = false;
				dialog.TopMost = true;
				dialog.StartPosition = FormStartPosition.CenterScreen;
				dialog.ClientSize = new Size(240, 140);
				FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
				buttonPanel.Dock = DockStyle.Bottom;
				buttonPanel.AutoSize = true;
				int defaultIndex = (int)defaultButton / (int)MessageBoxDefaultButton.Button2;
				for (int i = 0; i < results.Length; i++)
				{
					Button button = new Button();
					button.AutoSize = true;
					button.Text = LR.Get(buttonTexts[i]);
					button.DialogResult = results[i];
					// The default button takes the first tab stop, and so the focus.
					button.TabIndex = i == defaultIndex ? 0 : i + 1;
					buttonPanel.Controls.Add(button);
					if (i == defaultIndex)
					{
						dialog.AcceptButton = button;
					}
				}
				System.Windows.Forms.Label label = new System.Windows.Forms.Label();
				label.Dock = DockStyle.Fill;
				label.TextAlign = ContentAlignment.MiddleCenter;
				label.Text = text;
				dialog.Controls.Add(label);
				dialog.Controls.Add(buttonPanel);
				return dialog.ShowDialog();
			}
		}
	}
}

using System.Drawing;
using System.Windows.Forms;

namespace Alnotor.CompactForms
{
	/// <summary>
	/// A notice that closes itself.
	/// </summary>
	public static class Baloon
	{
		/// <summary>
		/// Shows the text for the given time, over whatever is shown.
		/// </summary>
		public static void ShowErrorAnyway(string text, int milliseconds)
		{
			Form notice = new Form();
			notice.FormBorderStyle = FormBorderStyle.None;
			notice.ShowInTaskbar = false;
			notice.StartPosition = FormStartPosition.CenterScreen;
			notice.ClientSize = new Size(220, 60);
			notice.BackColor = SystemColors.Info;
			System.Windows.Forms.Label label = new System.Windows.Forms.Label();
			label.Dock = DockStyle.Fill;
			label.TextAlign = ContentAlignment.MiddleCenter;
			label.ForeColor = Color.DarkRed;
			label.Text = text;
			notice.Controls.Add(label);
			Timer timer = new Timer();
			timer.Interval = milliseconds;
			timer.Tick += delegate
			{
				timer.Dispose();
				notice.Close();
			};
			notice.TopMost = true;
			notice.Show();
			// Raised again once the caller has shown what follows it.
			notice.BeginInvoke((MethodInvoker)notice.BringToFront);
			timer.Start();
		}
	}
}

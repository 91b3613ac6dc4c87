/*
 * A plain form filling its area with one bold, centred label that asks the user to wait, its text
 * passed through LR.
 */
using System.Windows.Forms;

namespace Alnotor.CompactForms
{
	/// <summary>
	/// A form that asks the user to wait.
	/// </summary>
	public class WaitScreenWindow : Form
	{
		private System.Windows.Forms.Label waitLabel;

		public WaitScreenWindow()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.waitLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// waitLabel
			// 
			this.waitLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.waitLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.waitLabel.Name = "waitLabel";
			this.waitLabel.Text = Alnotor.LR.Get("подождите");
			this.waitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// WaitScreenWindow
			// 
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.waitLabel);
			this.Name = "WaitScreenWindow";
			this.Text = "MobileSMARTS";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

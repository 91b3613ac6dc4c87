/*
 * Displays MainApp.LastError in a text block; the button or Enter closes the form.
 */
using System;
using System.Windows.Forms;

namespace Alnotor.Warehouse.Compact
{
	/// <summary>
	/// Shows the error of the failed start or base (MainApp.LastError); its links open in the
	/// browser.
	/// </summary>
	public class ShowErrorForm : Form
	{
		private Alnotor.CompactForms.TextBlock errorText;
		private System.Windows.Forms.Button closeButton;

		public ShowErrorForm()
		{
			InitializeComponent();
			// Read once here, so LastError must be set before the form is created.
			errorText.Text = MainApp.LastError;
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.errorText = new Alnotor.CompactForms.TextBlock();
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// errorText
			// 
			this.errorText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.errorText.ForeColor = System.Drawing.Color.DarkRed;
			this.errorText.Name = "errorText";
			// 
			// closeButton
			// 
			this.closeButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.closeButton.Name = "closeButton";
			this.closeButton.Text = Alnotor.LR.Get("Закрыть");
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// ShowErrorForm
			// 
			this.AcceptButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.errorText);
			this.Controls.Add(this.closeButton);
			this.Name = "ShowErrorForm";
			this.Text = Alnotor.LR.Get("Ошибка");
			this.ResumeLayout(false);
		}
		#endregion
	}
}

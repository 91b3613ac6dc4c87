/*
 * Lists bases for the user to pick. The constructor fills the list from the session or from a
 * folder search, and each button records its outcome in FormStack.Session before closing.
 */
using System;
using System.Windows.Forms;
using Alnotor.CompactForms;

namespace Alnotor.Warehouse.Compact
{
	/// <summary>
	/// The list of bases: Session["avaibleApps"], else the bases found. "Выбрать" puts the chosen
	/// base into Session["selectedApp"]; "Закрыть" sets Session["EndApp"].
	/// </summary>
	public class AppSelectionForm : Form
	{
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.ListBox appList;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button closeButton;

		public AppSelectionForm()
		{
			InitializeComponent();
			AppInstanceInfoList apps = FormStack.Session["avaibleApps"] as AppInstanceInfoList;
			// A missing session value, or one that is not a list of bases, falls back to searching
			// the Apps folder. The list shows each base's Name.
			foreach (AppInstanceInfo app in apps ?? AppInstanceInfo.SearchEarlyConnectedApps())
			{
				appList.Items.Add(app);
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// With nothing selected, the press is ignored and the form stays open.
			if (appList.SelectedItem != null)
			{
				FormStack.Session["selectedApp"] = appList.SelectedItem;
				Close();
			}
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			FormStack.Session["selectedApp"] = null;
			FormStack.Session["EndApp"] = true;
			Close();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.titleLabel = new System.Windows.Forms.Label();
			this.appList = new System.Windows.Forms.ListBox();
			this.okButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Text = Alnotor.LR.Get("Выберите базу");
			// 
			// appList
			// 
			this.appList.DisplayMember = "Name";
			this.appList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.appList.Name = "appList";
			// 
			// okButton
			// 
			this.okButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.okButton.Name = "okButton";
			this.okButton.Text = Alnotor.LR.Get("Выбрать");
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// closeButton
			// 
			this.closeButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.closeButton.Name = "closeButton";
			this.closeButton.Text = Alnotor.LR.Get("Закрыть");
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// AppSelectionForm
			// 
			this.AcceptButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.appList);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.closeButton);
			this.Name = "AppSelectionForm";
			this.Text = Alnotor.LR.Get("Базы");
			this.ResumeLayout(false);
		}
		#endregion
	}
}

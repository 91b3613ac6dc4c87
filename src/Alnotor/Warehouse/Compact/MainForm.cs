/*
 * Shows the logged-in user, the current warehouse and the document type names from
 * DocumentStorage, and closes with one of three outcomes left in FormStack.Session for the base
 * form: no flag, ChangeApp or EndApp.
 */
using System;
using System.Windows.Forms;
using Alnotor.CompactForms;

namespace Alnotor.Warehouse.Compact
{
	/// <summary>
	/// The main form: the user, the warehouse and its document types. Closing it hands the
	/// choice on to the base form: change user (no flag), Session["ChangeApp"] or Session["EndApp"].
	/// </summary>
	public class MainForm : Form
	{
		private System.Windows.Forms.Label userLabel;
		private System.Windows.Forms.Label warehouseLabel;
		private System.Windows.Forms.ListBox documentTypeList;
		private System.Windows.Forms.Button changeUserButton;
		private System.Windows.Forms.Button changeAppButton;
		private System.Windows.Forms.Button exitButton;

		public MainForm()
		{
			InitializeComponent();
			// MainApp.CurrentUser and CurrentWarehouse must be set before this form is built,
			// since the constructor reads both.
			userLabel.Text = LR.Get("Пользователь") + ": " + MainApp.CurrentUser.Id;
			warehouseLabel.Text = LR.Get("Склад") + ": " + MainApp.CurrentWarehouse.Name;
			foreach (string documentType in DocumentStorage.Descriptions)
			{
				documentTypeList.Items.Add(documentType);
			}
		}

		private void changeUserButton_Click(object sender, EventArgs e)
		{
			// No flag is set; the absence of ChangeApp and EndApp is what means change user.
			Close();
		}

		private void changeAppButton_Click(object sender, EventArgs e)
		{
			FormStack.Session["ChangeApp"] = true;
			Close();
		}

		private void exitButton_Click(object sender, EventArgs e)
		{
			FormStack.Session["EndApp"] = true;
			Close();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.userLabel = new System.Windows.Forms.Label();
			this.warehouseLabel = new System.Windows.Forms.Label();
			this.documentTypeList = new System.Windows.Forms.ListBox();
			this.changeUserButton = new System.Windows.Forms.Button();
			this.changeAppButton = new System.Windows.Forms.Button();
			this.exitButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// userLabel
			// 
			this.userLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.userLabel.Name = "userLabel";
			// 
			// warehouseLabel
			// 
			this.warehouseLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.warehouseLabel.Name = "warehouseLabel";
			// 
			// documentTypeList
			// 
			this.documentTypeList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.documentTypeList.Name = "documentTypeList";
			// 
			// changeUserButton
			// 
			this.changeUserButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.changeUserButton.Name = "changeUserButton";
			this.changeUserButton.Text = Alnotor.LR.Get("Сменить пользователя");
			this.changeUserButton.Click += new System.EventHandler(this.changeUserButton_Click);
			// 
			// changeAppButton
			// 
			this.changeAppButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.changeAppButton.Name = "changeAppButton";
			this.changeAppButton.Text = Alnotor.LR.Get("Сменить базу");
			this.changeAppButton.Click += new System.EventHandler(this.changeAppButton_Click);
			// 
			// exitButton
			// 
			this.exitButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.exitButton.Name = "exitButton";
			this.exitButton.Text = Alnotor.LR.Get("Выход");
			this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.documentTypeList);
			this.Controls.Add(this.warehouseLabel);
			this.Controls.Add(this.userLabel);
			this.Controls.Add(this.changeUserButton);
			this.Controls.Add(this.changeAppButton);
			this.Controls.Add(this.exitButton);
			this.Name = "MainForm";
			this.Text = "MobileSMARTS";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

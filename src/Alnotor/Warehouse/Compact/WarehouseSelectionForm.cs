/*
 * Lists the current user's warehouses by name and, on close, leaves MainApp.CurrentWarehouse set
 * to the chosen one or, on cancel, to null.
 */
using System;
using System.Windows.Forms;

namespace Alnotor.Warehouse.Compact
{
	/// <summary>
	/// The current user's warehouses; "Выбрать" makes the chosen one MainApp.CurrentWarehouse.
	/// </summary>
	public class WarehouseSelectionForm : Form
	{
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.ListBox warehouseList;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		public WarehouseSelectionForm()
		{
			InitializeComponent();
			for (int i = 0; i < MainApp.CurrentUser.WarehouseIds.Count; i++)
			{
				// Items stay WarehouseInfo objects, which okButton_Click casts back; DisplayMember
				// shows their Name.
				warehouseList.Items.Add(MainApp.CurrentUser.GetWarehouse(i));
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// With nothing selected, OK does nothing and the form stays open.
			if (warehouseList.SelectedItem != null)
			{
				MainApp.CurrentWarehouse = (WarehouseInfo)warehouseList.SelectedItem;
				Close();
			}
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			MainApp.CurrentWarehouse = null;
			Close();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.titleLabel = new System.Windows.Forms.Label();
			this.warehouseList = new System.Windows.Forms.ListBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Text = Alnotor.LR.Get("Выберите склад");
			// 
			// warehouseList
			// 
			this.warehouseList.DisplayMember = "Name";
			this.warehouseList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.warehouseList.Name = "warehouseList";
			// 
			// okButton
			// 
			this.okButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.okButton.Name = "okButton";
			this.okButton.Text = Alnotor.LR.Get("Выбрать");
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Text = Alnotor.LR.Get("Отмена");
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// WarehouseSelectionForm
			// 
			this.AcceptButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.warehouseList);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.Name = "WarehouseSelectionForm";
			this.Text = Alnotor.LR.Get("Склады");
			this.ResumeLayout(false);
		}
		#endregion
	}
}

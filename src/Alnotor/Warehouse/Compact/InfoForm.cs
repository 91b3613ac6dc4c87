/*
 * Shows InfoScreens one image at a time. Next moves forward; on the last page it closes the form,
 * or, with ShowFinalButtons, gives way to the close and not-show buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alnotor.Warehouse.Compact
{
	/// <summary>
	/// Pages through the info screens; with ShowFinalButtons the last page offers "Закрыть" and
	/// "Больше не показывать" (NotShowAnyMore).
	/// </summary>
	public class InfoForm : Form
	{
		/// <summary>
		/// Index of the image on screen, used by the Next button.
		/// </summary>
		private int page;

		private System.Windows.Forms.PictureBox screenBox;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Button notShowButton;
		private System.Windows.Forms.Button closeButton;

		public InfoForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The image files, in the order they show.
		/// </summary>
		public string[] InfoScreens { get; set; }

		public bool ShowFinalButtons { get; set; }

		/// <summary>
		/// The user asked not to show the screens again.
		/// </summary>
		public bool NotShowAnyMore { get; private set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// InfoScreens must be set, with at least one file, before the form loads.
			ShowPage(0);
		}

		private void ShowPage(int index)
		{
			page = index;
			screenBox.Image = Image.FromFile(InfoScreens[index]);
			// With three screens and ShowFinalButtons set, index 2 is final, so only the two final
			// buttons show.
			bool final = ShowFinalButtons && index == InfoScreens.Length - 1;
			nextButton.Visible = !final;
			notShowButton.Visible = final;
			closeButton.Visible = final;
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			if (page + 1 < InfoScreens.Length)
			{
				ShowPage(page + 1);
			}
			else
			{
				// Reached only when ShowFinalButtons is false, since otherwise the button is
				// hidden on the last page.
				Close();
			}
		}

		private void notShowButton_Click(object sender, EventArgs e)
		{
			NotShowAnyMore = true;
			Close();
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.screenBox = new System.Windows.Forms.PictureBox();
			this.nextButton = new System.Windows.Forms.Button();
			this.notShowButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// screenBox
			// 
			this.screenBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.screenBox.Name = "screenBox";
			this.screenBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// nextButton
			// 
			this.nextButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.nextButton.Name = "nextButton";
			this.nextButton.Text = Alnotor.LR.Get("Далее");
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			// 
			// notShowButton
			// 
			this.notShowButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.notShowButton.Name = "notShowButton";
			this.notShowButton.Text = Alnotor.LR.Get("Больше не показывать");
			this.notShowButton.Click += new System.EventHandler(this.notShowButton_Click);
			// 
			// closeButton
			// 
			this.closeButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.closeButton.Name = "closeButton";
			this.closeButton.Text = Alnotor.LR.Get("Закрыть");
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// InfoForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.screenBox);
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.notShowButton);
			this.Controls.Add(this.closeButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "InfoForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Alnotor.LR.Get("Информация");
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion
	}
}

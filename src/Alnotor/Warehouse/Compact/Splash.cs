/*
 * Shows a borderless, maximized, topmost splash form with a logo, the program version and a
 * localized wait message. The constructor stores the new form in the static field current, which
 * is what lets the static SetLogo swap the logo later and what KillMe clears when closing the
 * form. Logos are looked up first as a rebranding image file in a folder, then among built-in
 * images. A larger variant is chosen when the primary screen's working width exceeds 292 pixels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;

namespace Alnotor.Warehouse.Compact
{
	public class Splash : Form
	{
		private static int screenWidth;

		private static Splash current;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox logoBox;
		private System.Windows.Forms.Label versionlabel;
		private System.Windows.Forms.Label copyrightLabel;
		private System.Windows.Forms.Label waitLabel;

		public Splash()
		{
			InitializeComponent();
			// Registered before any logo loading, so SetLogo finds this form as soon as the
			// constructor has started.
			current = this;
			Text = "MobileSMARTS";
			Image logo = null;
			try
			{
				screenWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
				string currDir = Alnotor.Common.Helper.GetCurrentDirectory();
				logo = Alnotor.Warehouse.Compact.Forms.Rebranding.TryGetImageFile("logotype", currDir);
				if (logo == null)
				{
					// For example, a 240-pixel-wide screen gets logotype.png, while a
					// 480-pixel-wide one gets logotype-large.png.
					if (screenWidth > 292)
					{
						logo = Alnotor.LR.GetImage("logotype-large.png");
					}
					else
					{
						logo = Alnotor.LR.GetImage("logotype.png");
					}
				}
			}
			catch
			{
				// Any failure in the screen query or the rebranding lookup falls back to the small
				// built-in logo.
				logo = Alnotor.LR.GetImage("logotype.png");
			}
			if (logo != null)
			{
				logoBox.Image = logo;
			}
			try
			{
				// Taking the logo's top-left pixel as the form colour lets the image blend into
				// the background; if there is no Bitmap, the exception is swallowed and the
				// designer's Window colour stays.
				this.BackColor = (logoBox.Image as Bitmap).GetPixel(0, 0);
			}
			catch { }
			waitLabel.Text = Alnotor.LR.Get("подождите");
			// Replaces the designer placeholder with the version of the assembly that holds
			// MainApp.
			versionlabel.Text = typeof(MainApp).Assembly.GetName().Version.ToString();
		}
		protected override void OnLoad(EventArgs e)
		{
			// Re-applied on load so the window covers the working area's full width, above other
			// windows.
			FormBorderStyle = FormBorderStyle.None;
			WindowState = FormWindowState.Maximized;
			this.Width = Screen.PrimaryScreen.WorkingArea.Width;
			TopMost = true;
			base.OnLoad (e);
		}

		public Splash(Form f) : this() 
		{	
		}

		/// <summary>
		/// The EventHandler shape lets this be attached directly to an event; clearing current
		/// makes later SetLogo calls return without doing anything.
		/// </summary>
		public void KillMe(object o, EventArgs e)
		{
			Close();
			current = null;
		}

		/// <summary>
		/// Does nothing when no splash is registered, and swallows every exception, so a missing
		/// image never stops startup.
		/// </summary>
		public static void SetLogo(string name, string logoFolder)
		{
			if (current == null)
			{
				return;
			}
			try
			{
				// Upper-casing makes the identifier comparison case-insensitive; anything not
				// listed falls through to the default logotype name.
				name = name.ToUpper();
				if (name == "44005805-2DCA-45A7-9C34-0A07FDB3FE12" || name == "6D0E08AE-4A95-4D1F-974E-A39BD727D446"
					|| name == "F42C7B5F-405C-4076-AE07-9348F189EE71" || name == "BEB9F819-15DA-490A-B3C1-657313366191")
				{
					name = "store15";
				}
				else if (name == "225366C9-7149-4F43-9D31-2B205CB808E8" || name == "37139714-7A38-46C3-B8AB-0015BC65B609"
					|| name == "FD6465C0-C44A-455E-869D-02DFF3143373" || name == "9B3E6ADA-9AD3-4928-8F96-10455B03EC94")
				{
					name = "wh15";
				}
				else
				{
					name = "logotype";
				}
				Image logo = Alnotor.Warehouse.Compact.Forms.Rebranding.TryGetImageFile(name, logoFolder);
				if (logo == null)
				{
					if (screenWidth > 292)
					{
						logo = Alnotor.LR.GetImage(name + "-large.png");
					}
					else
					{
						logo = Alnotor.LR.GetImage(name + ".png");
					}
				}
				if (logo != null)
				{
					// Invoke runs the assignment on the thread that owns the form, as controls
					// require when SetLogo is called from elsewhere.
					current.Invoke(new ThreadStart(() => current.logoBox.Image = logo));
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.logoBox = new System.Windows.Forms.PictureBox();
			this.versionlabel = new System.Windows.Forms.Label();
			this.copyrightLabel = new System.Windows.Forms.Label();
			this.waitLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// logoBox
			// 
			this.logoBox.Anchor = (System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.logoBox.Location = new System.Drawing.Point(3, 3);
			this.logoBox.Name = "logoBox";
			this.logoBox.Size = new System.Drawing.Size(634, 433);
			this.logoBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			// 
			// versionlabel
			// 
			this.versionlabel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.versionlabel.Font = new System.Drawing.Font("Tahoma", 7.5F, System.Drawing.FontStyle.Bold);
			this.versionlabel.Location = new System.Drawing.Point(3, 459);
			this.versionlabel.Name = "versionlabel";
			this.versionlabel.Size = new System.Drawing.Size(70, 20);
			this.versionlabel.Text = "2.6.00001";
			// 
			// copyrightLabel
			// 
			this.copyrightLabel.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.copyrightLabel.Font = new System.Drawing.Font("Tahoma", 7.5F, System.Drawing.FontStyle.Bold);
			this.copyrightLabel.Location = new System.Drawing.Point(73, 459);
			this.copyrightLabel.Name = "copyrightLabel";
			this.copyrightLabel.Size = new System.Drawing.Size(564, 20);
			this.copyrightLabel.Text = "© 2005-2020, Alnotor Soft";
			this.copyrightLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// waitLabel
			// 
			this.waitLabel.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.waitLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.waitLabel.ForeColor = System.Drawing.Color.DarkRed;
			this.waitLabel.Location = new System.Drawing.Point(3, 439);
			this.waitLabel.Name = "waitLabel";
			this.waitLabel.Size = new System.Drawing.Size(634, 20);
			this.waitLabel.Text = Alnotor.LR.Get("подождите");
			this.waitLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// Splash
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.ControlBox = false;
			this.Controls.Add(this.waitLabel);
			this.Controls.Add(this.copyrightLabel);
			this.Controls.Add(this.versionlabel);
			this.Controls.Add(this.logoBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MinimizeBox = false;
			this.Name = "Splash";
			this.Text = "Splash";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion
	}
}

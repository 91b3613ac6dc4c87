/*
 * Checks a typed or scanned user id and password against the open base's users and, on a match,
 * stores the user in the shared FormStack.Session for the code that showed the form; the exit
 * button instead clears that user and sets the end flag. Accept and exitButton_Click are virtual,
 * so a derived login form can change what follows the check.
 */
using System;
using System.Windows.Forms;
using Alnotor.CompactForms;

namespace Alnotor.Warehouse.Compact
{
	/// <summary>
	/// Asks the user's id (typed or scanned) and password. "Войти" with a right pair puts the user
	/// into Session["currentUser"]; "Выход" sets Session["EndApp"].
	/// </summary>
	public class LoginForm : Form
	{
		protected System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Label userLabel;
		private System.Windows.Forms.TextBox userBox;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.TextBox passwordBox;
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button exitButton;

		public LoginForm()
		{
			InitializeComponent();
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			string id = userBox.Text.Trim();
			// The lookup runs even for an empty id, but its result is used only after the length
			// check.
			User user = Environment.Users.FindById(id);
			if (id.Length == 0)
			{
				messageLabel.Text = LR.Get("Введите пользователя.");
			}
			else if (user == null || !user.CheckPassword(passwordBox.Text))
			{
				// An unknown id and a wrong password give one message; an empty stored hash
				// accepts only an empty password.
				messageLabel.Text = LR.Get("Неверный пользователь или пароль.");
			}
			else
			{
				Accept(user, passwordBox.Text);
			}
		}

		/// <summary>
		/// Logs in the user whose password has been checked.
		/// </summary>
		protected virtual void Accept(User user, string password)
		{
			FormStack.Session["currentUser"] = user;
			Close();
		}

		protected virtual void exitButton_Click(object sender, EventArgs e)
		{
			FormStack.Session["currentUser"] = null;
			FormStack.Session["EndApp"] = true;
			Close();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.titleLabel = new System.Windows.Forms.Label();
			this.userLabel = new System.Windows.Forms.Label();
			this.userBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordBox = new System.Windows.Forms.TextBox();
			this.messageLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.exitButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.titleLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Text = Alnotor.LR.Get("Вход");
			// 
			// userLabel
			// 
			this.userLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.userLabel.Name = "userLabel";
			this.userLabel.Text = Alnotor.LR.Get("Пользователь или штрихкод");
			// 
			// userBox
			// 
			this.userBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.userBox.Name = "userBox";
			this.userBox.TabIndex = 0;
			// 
			// passwordLabel
			// 
			this.passwordLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Text = Alnotor.LR.Get("Пароль");
			// 
			// passwordBox
			// 
			this.passwordBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.passwordBox.Name = "passwordBox";
			this.passwordBox.PasswordChar = '*';
			this.passwordBox.TabIndex = 1;
			// 
			// messageLabel
			// 
			this.messageLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.messageLabel.ForeColor = System.Drawing.Color.DarkRed;
			this.messageLabel.Name = "messageLabel";
			// 
			// okButton
			// 
			this.okButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.okButton.Name = "okButton";
			this.okButton.Text = Alnotor.LR.Get("Войти");
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// exitButton
			// 
			this.exitButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.exitButton.Name = "exitButton";
			this.exitButton.Text = Alnotor.LR.Get("Выход");
			this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
			// 
			// LoginForm
			// 
			this.AcceptButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.passwordBox);
			this.Controls.Add(this.passwordLabel);
			this.Controls.Add(this.userBox);
			this.Controls.Add(this.userLabel);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.exitButton);
			this.Name = "LoginForm";
			this.Text = Alnotor.LR.Get("Вход");
			this.ResumeLayout(false);
		}
		#endregion
	}
}

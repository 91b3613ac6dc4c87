/*
 * Lets the user step through an operation's actions. The ActionsApplication worker thread calls
 * Ask, which fills the prompt on the UI thread and then blocks until a button sets answered. The
 * run starts when the form's handle is first created, and when the run ends the form closes from
 * the UI thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Alnotor.CompactForms;

namespace Alnotor.Warehouse.Compact
{
	/// <summary>
	/// Runs the operation of Session["editedDocument"] through ActionsApplication, asking the
	/// prompts of its interactive actions, and closes when the run ends.
	/// </summary>
	public class ActionForm : Form
	{
		/// <summary>
		/// Set by either button. It resets itself, so each Ask waits for a new press.
		/// </summary>
		private readonly AutoResetEvent answered = new AutoResetEvent(false);
		private string answer;
		private ActionsApplication application;

		private System.Windows.Forms.Label promptLabel;
		private System.Windows.Forms.TextBox valueBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		public ActionForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The run did not finish: it was cancelled or stopped by an error.
		/// </summary>
		public bool IsAborted { get; private set; }

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// The handle can be created again, and this check keeps the form to a single run.
			if (application != null)
			{
				return;
			}
			application = new ActionsApplication((Operation)FormStack.Session["editedDocument"], Ask);
			application.Stopped += delegate(object sender, ActionEventArgs args)
			{
				// Stopped is raised on the worker thread, so closing the form is posted to the UI
				// thread.
				BeginInvoke((ThreadStart)delegate
				{
					IsAborted = args.State != ApplicationState.Finished;
					Close();
				});
			};
			application.Start();
		}

		/// <summary>
		/// Shows the action's prompt and waits for the answer; null when cancelled.
		/// </summary>
		private string Ask(Action action)
		{
			Invoke((ThreadStart)delegate
			{
				promptLabel.Text = LR.Get(action.Prompt);
				valueBox.Text = action.Value;
				valueBox.Focus();
			});
			answered.WaitOne();
			return answer;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			answer = valueBox.Text;
			answered.Set();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			answer = null;
			answered.Set();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.promptLabel = new System.Windows.Forms.Label();
			this.valueBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// promptLabel
			// 
			this.promptLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.promptLabel.Name = "promptLabel";
			// 
			// valueBox
			// 
			this.valueBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.valueBox.Name = "valueBox";
			this.valueBox.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.okButton.Name = "okButton";
			this.okButton.Text = Alnotor.LR.Get("Далее");
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Text = Alnotor.LR.Get("Отмена");
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// ActionForm
			// 
			this.AcceptButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.valueBox);
			this.Controls.Add(this.promptLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.Name = "ActionForm";
			this.Text = "MobileSMARTS";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

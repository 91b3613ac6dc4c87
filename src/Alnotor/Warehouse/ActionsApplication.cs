using System;
using System.Threading;
using Alnotor.CompactForms;

namespace Alnotor.Warehouse
{
	/// <summary>
	/// How a run of an operation ended.
	/// </summary>
	public enum ApplicationState
	{
		Finished,
		Aborted,
		Error
	}

	public class ActionEventArgs : EventArgs
	{
		public ActionEventArgs(string message, ApplicationState state)
		{
			Message = message;
			State = state;
		}

		public string Message { get; private set; }

		public ApplicationState State { get; private set; }
	}

	/// <summary>
	/// Runs an operation's actions one after another on a worker thread. Each value goes into
	/// FormStack.Session under the action's key: "true" and "false" as bool, and under
	/// "currentUser" the user of that id.
	/// </summary>
	public class ActionsApplication
	{
		private readonly Operation operation;
		private readonly Func<Action, string> ask;

		/// <summary>
		/// ask gives the answer to an interactive action, or null when the user cancels.
		/// </summary>
		public ActionsApplication(Operation operation, Func<Action, string> ask)
		{
			this.operation = operation;
			this.ask = ask;
		}

		/// <summary>
		/// The last started run.
		/// </summary>
		public static ActionsApplication Current { get; private set; }

		public bool Working { get; private set; }

		/// <summary>
		/// Raised once, when the run has ended.
		/// </summary>
		public event EventHandler<ActionEventArgs> Stopped;

		public void Start()
		{
			Current = this;
			Working = true;
			Thread thread = new Thread(Run);
			thread.IsBackground = true;
			thread.Start();
		}

		private void Run()
		{
			foreach (Action action in operation.Actions)
			{
				string value = action.Interactive ? ask(action) : action.Value;
				if (!Working)
				{
					return;
				}
				if (value == null)
				{
					Stop(new ActionEventArgs(action.Key, ApplicationState.Aborted));
					return;
				}
				bool flag;
				if (action.Key == "currentUser")
				{
					FormStack.Session[action.Key] = Environment.Users.FindById(value);
				}
				else if (bool.TryParse(value, out flag))
				{
					FormStack.Session[action.Key] = flag;
				}
				else
				{
					FormStack.Session[action.Key] = value;
				}
			}
			Stop(new ActionEventArgs("", ApplicationState.Finished));
		}

		/// <summary>
		/// Ends the run in the given state.
		/// </summary>
		public void Stop(ActionEventArgs e)
		{
			lock (this)
			{
				if (!Working)
				{
					return;
				}
				Working = false;
			}
			if (Stopped != null)
			{
				Stopped(this, e);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Alnotor.CompactForms;
using Alnotor.Warehouse;
using Alnotor.Warehouse.Compact;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WHClient.Tests
{
	/// <summary>
	/// Runs the program through Start.Main in this process, over its folder (this output folder,
	/// where WHClient.exe lies), and answers the forms it shows, step by step.
	/// </summary>
	public static class Program
	{
		public static readonly string Dir = Alnotor.Common.Helper.GetCurrentDirectory();
		private static readonly string demo = File.ReadAllText(Path.Combine(Dir, "Apps", "demo", "app.xml"));

		public class Step
		{
			public Type Form;
			public Action<Form> Act;
		}

		/// <summary>
		/// The program folder as shipped: the demo base, the plain settings with the given
		/// appSettings ("key=value"), no lang.txt, Help, logo or logs.
		/// </summary>
		public static void Reset(params string[] appSettings)
		{
			Directory.SetCurrentDirectory(Dir);
			foreach (string folder in Directory.GetDirectories(Path.Combine(Dir, "Apps")).Concat(new[] { Path.Combine(Dir, "Help") }).Where(Directory.Exists))
				Directory.Delete(folder, true);
			foreach (string file in new[] { "lang.txt", "logotype.png", "log.txt", "launched.log" })
				File.Delete(Path.Combine(Dir, file));
			Directory.CreateDirectory(Path.Combine(Dir, "Apps", "demo"));
			File.WriteAllText(Path.Combine(Dir, "Apps", "demo", "app.xml"), demo);
			File.WriteAllText(Path.Combine(Dir, "settings.xml"), "<settings><appSettings>"
				+ string.Concat(appSettings.Select(s => "<add key='" + s.Split('=')[0] + "' value='" + s.Split('=')[1] + "'/>"))
				+ "</appSettings><network/></settings>");
		}

		/// <summary>
		/// Writes Apps/folder/app.xml: a base of that id and name with the content and attributes;
		/// returns the base's folder.
		/// </summary>
		public static string Base(string folder, string content, string attributes = "")
		{
			string path = Path.Combine(Dir, "Apps", folder);
			Directory.CreateDirectory(path);
			File.WriteAllText(Path.Combine(path, "app.xml"), "<app id='" + folder + "' name='" + folder + "' " + attributes + ">" + content + "</app>");
			return path;
		}

		public static Step On<T>(Action<T> act) where T : Form
		{
			return new Step { Form = typeof(T), Act = form => act((T)form) };
		}

		/// <summary>
		/// Sets the named boxes ("name=text") and presses the button of that name or text.
		/// </summary>
		public static Step Press<T>(string button, params string[] boxes) where T : Form
		{
			return On<T>(form => Press(form, button, boxes));
		}

		public static void Press(Form form, string button, params string[] boxes)
		{
			foreach (string box in boxes)
				Find(form, box.Split('=')[0]).Text = box.Split('=')[1];
			((Button)Find(form, button)).PerformClick();
		}

		public static Control Find(Control parent, string nameOrText)
		{
			foreach (Control control in parent.Controls)
			{
				if (control.Name == nameOrText || control is Button && control.Text == nameOrText)
					return control;
				Control found = Find(control, nameOrText);
				if (found != null)
					return found;
			}
			return null;
		}

		public static string[] Items(Form form, string list)
		{
			ListBox box = (ListBox)Find(form, list);
			return box.Items.Cast<object>().Select(box.GetItemText).ToArray();
		}

		public static string Text(Form form, string name)
		{
			return Find(form, name).Text;
		}

		/// <summary>
		/// Starts the program with the arguments and takes the steps in order, each when a form of
		/// its type shows; fails when the program does not close within 20 s of the last step.
		/// </summary>
		public static void Run(string[] args, params Step[] steps)
		{
			typeof(FormStack).GetField("Closed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(TextBlock).GetField("OnUrlDirection", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			FormStack.Session.Clear();
			((System.Collections.IList)typeof(FormStack).GetField("stack", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
			BarcodeLoginForm.IsForceAuth = false;
			MainApp.ArgumentsAppInstanceId = MainApp.ArgumentsAutoLoginUserId = null;
			MainApp.CurrentApp = null;
			Queue<Step> queue = new Queue<Step>(steps);
			Exception error = null;
			Thread program = new Thread(() =>
			{
				try
				{
					Start.Main(args);
				}
				catch (ObjectDisposedException)
				{
					// Mono's Application.Run throws when the base form closes within its OnLoad
					// (the update path); Start's cleanup has run by then.
				}
				// Mono does not close owned forms with their owner: close what this run left.
				foreach (Form form in OpenForms().Where(f => !f.IsDisposed && !f.InvokeRequired))
					form.Dispose();
			});
			program.IsBackground = true;
			program.Start();
			DateTime end = DateTime.Now.AddSeconds(20);
			while (error == null && !program.Join(100))
			{
				Form form = queue.Count == 0 ? null : OpenForms().LastOrDefault(f => f.Visible && f.GetType() == queue.Peek().Form);
				if (form != null)
				{
					// The step runs on the program's thread; a step that opens a modal form goes
					// on there while the next steps are taken.
					Step step = queue.Dequeue();
					ManualResetEvent done = new ManualResetEvent(false);
					form.BeginInvoke((MethodInvoker)delegate
					{
						try
						{
							step.Act(form);
						}
						catch (Exception e)
						{
							error = error ?? e;
						}
						done.Set();
					});
					done.WaitOne(2000);
					end = DateTime.Now.AddSeconds(20);
				}
				if (DateTime.Now > end)
					error = new TimeoutException("Still running; steps left: " + queue.Count + "; forms: "
						+ string.Join(", ", OpenForms().Where(f => f.Visible).Select(f => f.GetType().Name)));
			}
			if (error != null)
				throw new Exception("Run failed", error);
			Assert.Empty(queue);
		}

		/// <summary>
		/// What the stand-in programs have written to launched.log, waiting for it up to 10 s.
		/// </summary>
		public static string Launched()
		{
			string log = Path.Combine(Dir, "launched.log");
			for (int i = 0; i < 100 && (!File.Exists(log) || new FileInfo(log).Length == 0); i++)
				Thread.Sleep(100);
			Thread.Sleep(100);
			return File.ReadAllText(log).Trim();
		}

		/// <summary>
		/// The open forms; none while the program's thread changes the list.
		/// </summary>
		private static Form[] OpenForms()
		{
			try
			{
				return Application.OpenForms.Cast<Form>().ToArray();
			}
			catch (InvalidOperationException)
			{
				return new Form[0];
			}
		}

		public static void Run(params Step[] steps)
		{
			Run(new string[0], steps);
		}
	}
}

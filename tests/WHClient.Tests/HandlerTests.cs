/*
 * Checks that handler operations named in a base run through ActionForm and store their values in
 * FormStack.Session. The handler points may be the start, the login, the exit or a warehouse's
 * start. Each test builds base "b" with HandlerBase and runs the program with "/id b". Each step
 * answers the form that shows, and the test then reads the session or the log.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Alnotor.CompactForms;
using Alnotor.Warehouse.Compact;
using Xunit;
using static WHClient.Tests.Program;

namespace WHClient.Tests
{
	/// <summary>
	/// The base's handler operations, run by ActionForm.
	/// </summary>
	public class HandlerTests
	{
		/// <summary>
		/// User "u" has no password and "v" has one, and both may use warehouse "w"; the login
		/// tests use "u".
		/// </summary>
		private const string Users = "<user id='u' warehouses='w'/><user id='v' password='x' warehouses='w'/>";

		/// <summary>
		/// The handlers argument becomes an attribute name, so "onStart" writes &lt;handlers
		/// onStart='h'/&gt; pointing at operation "h". A warehouseHandler of "h" makes warehouse
		/// "w" run that same operation before the main form.
		/// </summary>
		private static void HandlerBase(string handlers, string operation, string warehouseHandler = "")
		{
			// Reset runs first so that the demo base, plain settings and an empty log are back
			// before base "b" is added beside them.
			Reset();
			Base("b", Users + "<warehouse id='w' name='W' onStartHandler='" + warehouseHandler + "'/><handlers " + handlers + "='h'/><operation name='h'>" + operation + "</operation>");
		}

		[Fact]
		public void StartHandlerAsksItsPromptThenTheLoginFollowsOrItEndsTheProgram()
		{
			HandlerBase("onStart", "<action key='greeting' prompt='Как дела?'/>");
			Run(new[] { "/id", "b" },
				On<ActionForm>(form => Assert.Equal("Как дела?", Text(form, "promptLabel"))),
				Press<ActionForm>("okButton", "valueBox=хорошо"),
				Press<BarcodeLoginForm>("exitButton"));
			// Run clears the session only when it starts, so the answer typed into valueBox can
			// still be read here after the program has closed.
			Assert.Equal("хорошо", FormStack.Session["greeting"]);
			HandlerBase("onStart", "<action key='EndApp' value='true'/>");
			// With no steps, this run passes only if setting EndApp at start closes the program
			// within Run's 20 s timeout, before any login form is answered.
			Run(new[] { "/id", "b" });
		}

		[Fact]
		public void LoginHandlerLogsTheUserInAndAsksAgainWithoutOne()
		{
			HandlerBase("onLogin", "<action key='currentUser' prompt='Код пользователя'/>");
			// The unknown id "nobody" brings a plain message form, after which the prompt shows
			// again and the valid id "u" reaches MainForm.
			Run(new[] { "/id", "b" },
				Press<ActionForm>("okButton", "valueBox=nobody"),
				On<Form>(form => Assert.Equal("Пользователь не выбран", form.Controls[0].Text)),
				Press<ActionForm>("okButton", "valueBox=u"),
				Press<MainForm>("exitButton"));
			// Cancelling the login prompt must end the program, since no further step is given.
			Run(new[] { "/id", "b" }, Press<ActionForm>("cancelButton"));
		}

		[Fact]
		public void WarehouseHandlerRunsBeforeTheMainFormAndMayEndTheProgram()
		{
			// The handlers attribute is named "none", which none of these tests uses, so operation
			// "h" runs only through the warehouse's onStartHandler after "/user u" logs in.
			HandlerBase("none", "<action key='EndApp' value='true'/>", "h");
			Run(new[] { "/id", "b", "/user", "u" });
			Assert.True((bool)FormStack.Session["EndApp"]);
		}

		[Fact]
		public void ExitHandlerRunsWhenTheMainFormExits()
		{
			HandlerBase("onExit", "<action key='done' value='true'/>");
			Run(new[] { "/id", "b", "/user", "u" }, Press<MainForm>("exitButton"));
			// The session holds the value as a boxed bool, so it is compared with the object
			// overload of Assert.Equal.
			Assert.Equal(true, FormStack.Session["done"]);
		}

		[Fact]
		public void UnhandledErrorIsLoggedAndStopsTheRunningOperation()
		{
			// The handler is private and static in Start, so it is fetched by reflection and
			// invoked as if the runtime had raised the event.
			MethodInfo handler = typeof(Start).GetMethod("CurrentDomain_UnhandledException", BindingFlags.NonPublic | BindingFlags.Static);
			HandlerBase("onLogin", "<action key='currentUser' prompt='Код пользователя'/>");
			// A non-terminating error raised while the prompt shows must close that operation and
			// let the program end with no further steps.
			Run(new[] { "/id", "b" }, On<ActionForm>(form => handler.Invoke(null, new object[] { null, new UnhandledExceptionEventArgs(new InvalidOperationException(), false) })));
			// A terminating error is raised outside any run so that the stop message is written to
			// the same log.
			handler.Invoke(null, new object[] { null, new UnhandledExceptionEventArgs(new Exception(), true) });
			string log = File.ReadAllText(Path.Combine(Dir, "log.txt"));
			Assert.Contains("Необработанная ошибка (System.InvalidOperationException)", log);
			Assert.Contains("Приложение остановлено.", log);
		}
	}
}

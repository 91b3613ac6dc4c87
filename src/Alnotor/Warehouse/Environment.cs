using System.Collections.Generic;
using System.Xml;

namespace Alnotor.Warehouse
{
	/// <summary>
	/// The open base's users, warehouses and operations, from its app.xml.
	/// </summary>
	public static class Environment
	{
		public static UserCollection Users = new UserCollection();

		public static OperationCollection Operations = new OperationCollection();

		public static List<WarehouseInfo> Warehouses = new List<WarehouseInfo>();

		/// <summary>
		/// The operation that runs when the base opens.
		/// </summary>
		public static Operation OnStartHandler;

		/// <summary>
		/// The operation that logs the user in, in place of the login form.
		/// </summary>
		public static Operation OnLoginHandler;

		/// <summary>
		/// The operation that runs when the main form closes the base.
		/// </summary>
		public static Operation OnExitHandler;

		/// <summary>
		/// Loads the base from the app element of its app.xml.
		/// </summary>
		public static void Load(XmlElement app)
		{
			Warehouses = new List<WarehouseInfo>();
			foreach (XmlElement warehouse in app.SelectNodes("warehouse"))
			{
				Warehouses.Add(new WarehouseInfo(warehouse));
			}
			Users = new UserCollection();
			foreach (XmlElement user in app.SelectNodes("user"))
			{
				Users.Add(new User(user));
			}
			Operations = new OperationCollection();
			foreach (XmlElement operation in app.SelectNodes("operation"))
			{
				Operations.Add(new Operation(operation));
			}
			XmlElement handlers = app["handlers"] ?? app.OwnerDocument.CreateElement("handlers");
			OnStartHandler = Operations.FindByName(handlers.GetAttribute("onStart"));
			OnLoginHandler = Operations.FindByName(handlers.GetAttribute("onLogin"));
			OnExitHandler = Operations.FindByName(handlers.GetAttribute("onExit"));
		}
	}
}

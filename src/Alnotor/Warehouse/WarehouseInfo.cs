using System.Collections.Generic;
using System.Xml;

namespace Alnotor.Warehouse
{
	/// <summary>
	/// A warehouse of the base with its document types.
	/// </summary>
	public class WarehouseInfo
	{
		private readonly XmlElement warehouse;

		public WarehouseInfo(XmlElement warehouse)
		{
			this.warehouse = warehouse;
		}

		public string Id
		{
			get { return warehouse.GetAttribute("id"); }
		}

		public string Name
		{
			get { return warehouse.GetAttribute("name"); }
		}

		/// <summary>
		/// The operation that runs when the warehouse is chosen.
		/// </summary>
		public string OnStartHandlerName
		{
			get { return warehouse.GetAttribute("onStartHandler"); }
		}

		/// <summary>
		/// The names of the warehouse's document types; with hideDemo, without the demo ones.
		/// </summary>
		public List<string> GetDocumentTypes(bool hideDemo)
		{
			List<string> names = new List<string>();
			foreach (XmlElement documentType in warehouse.SelectNodes("documentType"))
			{
				if (!hideDemo || documentType.GetAttribute("demo") != "true")
				{
					names.Add(documentType.GetAttribute("name"));
				}
			}
			return names;
		}
	}
}

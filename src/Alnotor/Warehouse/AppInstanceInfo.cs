using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Alnotor.Infrastructure;

namespace Alnotor.Warehouse
{
	/// <summary>
	/// A base (app): a folder under the program's Apps folder holding app.xml. The folder is the
	/// base's documents path.
	/// </summary>
	public class AppInstanceInfo
	{
		private readonly string path;

		/// <summary>
		/// Reads the base's ids, name and credentials from its app.xml; while app.xml does not
		/// read, the base takes its folder's name as id and name.
		/// </summary>
		public AppInstanceInfo(string path)
		{
			this.path = path;
			Id = Name = Path.GetFileName(path);
			try
			{
				XmlDocument document = new XmlDocument();
				document.Load(Path.Combine(path, "app.xml"));
				XmlElement app = document.DocumentElement;
				Id = app.GetAttribute("id");
				AppId = app.GetAttribute("appId");
				Name = app.GetAttribute("name");
				UserName = app.GetAttribute("user");
				Password = app.GetAttribute("password");
			}
			catch (Exception)
			{
			}
		}

		public string Id { get; private set; }

		/// <summary>
		/// The id of the application that the base is made for.
		/// </summary>
		public string AppId { get; private set; }

		public string Name { get; private set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		public string GetDocumentsPath()
		{
			return path;
		}

		/// <summary>
		/// The base of the id among those under Apps; null for an empty id or when none has it.
		/// </summary>
		public static AppInstanceInfo SearchApplicationInfoById(string id)
		{
			return string.IsNullOrEmpty(id) ? null : SearchEarlyConnectedApps().FindById(id);
		}

		/// <summary>
		/// The bases: the folders under the program's Apps folder that hold app.xml.
		/// </summary>
		public static AppInstanceInfoList SearchEarlyConnectedApps()
		{
			AppInstanceInfoList apps = new AppInstanceInfoList();
			string appsPath = Path.Combine(PathConfiguration.MainPath, "Apps");
			if (Directory.Exists(appsPath))
			{
				string[] folders = Directory.GetDirectories(appsPath);
				Array.Sort(folders);
				foreach (string folder in folders)
				{
					if (File.Exists(Path.Combine(folder, "app.xml")))
					{
						apps.Add(new AppInstanceInfo(folder));
					}
				}
			}
			return apps;
		}
	}

	public class AppInstanceInfoList : List<AppInstanceInfo>
	{
		public AppInstanceInfo FindById(string id)
		{
			return Find(app => app.Id == id);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Xml;

namespace Alnotor.Warehouse
{
	/// <summary>
	/// A user of the base.
	/// </summary>
	public class User
	{
		public User(XmlElement user)
		{
			Id = user.GetAttribute("id");
			Password = user.GetAttribute("password");
			WarehouseIds = new List<string>();
			foreach (string id in user.GetAttribute("warehouses").Split(','))
			{
				if (Environment.Warehouses.Exists(warehouse => warehouse.Id == id.Trim()))
				{
					WarehouseIds.Add(id.Trim());
				}
			}
		}

		public string Id { get; private set; }

		/// <summary>
		/// The MD5 hex of the user's password, or empty.
		/// </summary>
		public string Password { get; private set; }

		/// <summary>
		/// The ids of the base's warehouses that the user works in.
		/// </summary>
		public List<string> WarehouseIds { get; private set; }

		public WarehouseInfo GetWarehouse(int index)
		{
			return Environment.Warehouses.Find(warehouse => warehouse.Id == WarehouseIds[index]);
		}

		/// <summary>
		/// Whether the password is the user's: its MD5 hex is the user's password, or both are
		/// empty.
		/// </summary>
		public bool CheckPassword(string password)
		{
			if (Password == string.Empty)
			{
				return string.IsNullOrEmpty(password);
			}
			return string.Equals(Password, MD5.ComputeMD5HashFromString(password ?? ""), StringComparison.OrdinalIgnoreCase);
		}
	}

	public class UserCollection : List<User>
	{
		public User FindById(string id)
		{
			return Find(user => user.Id == id);
		}

		/// <summary>
		/// The users whose password is the text.
		/// </summary>
		public List<User> FindByPassword(string hash)
		{
			return FindAll(user => user.Password == hash);
		}
	}
}

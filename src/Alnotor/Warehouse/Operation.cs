using System.Collections.Generic;
using System.Xml;

namespace Alnotor.Warehouse
{
	/// <summary>
	/// An operation of the base: actions that run one after another.
	/// </summary>
	public class Operation
	{
		public Operation(XmlElement operation)
		{
			Name = operation.GetAttribute("name");
			Actions = new List<Action>();
			foreach (XmlElement action in operation.SelectNodes("action"))
			{
				Actions.Add(new Action(action));
			}
		}

		public string Name { get; private set; }

		public List<Action> Actions { get; private set; }

		/// <summary>
		/// The activity that runs the operation; null for a handler that runs alone.
		/// </summary>
		public object ParentActivity { get; set; }
	}

	public class OperationCollection : List<Operation>
	{
		public Operation FindByName(string name)
		{
			return Find(operation => operation.Name == name);
		}
	}

	/// <summary>
	/// An action: it sets Session[Key] to Value, or, when it has a prompt, to the user's answer.
	/// </summary>
	public class Action
	{
		public Action(XmlElement action)
		{
			Key = action.GetAttribute("key");
			Value = action.GetAttribute("value");
			Prompt = action.HasAttribute("prompt") ? action.GetAttribute("prompt") : null;
		}

		public string Key { get; private set; }

		public string Value { get; private set; }

		public string Prompt { get; private set; }

		/// <summary>
		/// Whether the action asks the user.
		/// </summary>
		public bool Interactive
		{
			get { return Prompt != null; }
		}
	}
}

using System.Collections.Generic;

namespace Alnotor.Warehouse
{
	/// <summary>
	/// The document types that the main form offers.
	/// </summary>
	public static class DocumentStorage
	{
		private static List<string> descriptions = new List<string>();

		public static List<string> Descriptions
		{
			get { return descriptions; }
		}

		public static void UpdateDescriptions(List<string> documentTypes)
		{
			descriptions = documentTypes;
		}
	}
}

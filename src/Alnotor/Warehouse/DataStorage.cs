using System.Net;

namespace Alnotor.Warehouse
{
	/// <summary>
	/// The service that the open base's data and program updates come from.
	/// </summary>
	public class DataStorageService
	{
		public DataStorageService(string updateServiceUrl)
		{
			UpdateServiceUrl = updateServiceUrl;
		}

		/// <summary>
		/// Where the updater takes the program that the base needs.
		/// </summary>
		public string UpdateServiceUrl { get; private set; }
	}

	/// <summary>
	/// The service of a base whose data lie in its folder.
	/// </summary>
	public class DefaultDataStorageService : DataStorageService
	{
		public DefaultDataStorageService(string updateServiceUrl, ICredentials credentials) : base(updateServiceUrl)
		{
			DataStorage = new DataStorage();
			DataStorage.Credentials = credentials;
		}

		public DataStorage DataStorage { get; private set; }
	}

	public class DataStorage
	{
		/// <summary>
		/// The credentials that the base is opened with.
		/// </summary>
		public ICredentials Credentials { get; set; }
	}
}

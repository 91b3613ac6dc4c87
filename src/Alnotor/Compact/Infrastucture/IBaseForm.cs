namespace Alnotor.Compact.Infrastucture
{
	/// <summary>
	/// What MainApp calls on the program's base form.
	/// </summary>
	public interface IBaseForm
	{
		/// <summary>
		/// Starts the user's login.
		/// </summary>
		void ProcessLogin();
	}
}

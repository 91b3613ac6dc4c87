using System.IO;

namespace Alnotor.Threading
{
	/// <summary>
	/// A named lock held across processes: a lock on a file of that name in the temp folder.
	/// </summary>
	public class MutexEx
	{
		private FileStream file;

		/// <summary>
		/// Takes the lock; createdNew is false when another process holds it.
		/// </summary>
		public MutexEx(bool initiallyOwned, string name, ref bool createdNew)
		{
			file = new FileStream(Path.Combine(Path.GetTempPath(), name + ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
			try
			{
				file.Lock(0, 1);
				createdNew = true;
			}
			catch (IOException)
			{
				file.Close();
				file = null;
				createdNew = false;
			}
		}

		/// <summary>
		/// Releases the lock.
		/// </summary>
		public void Close()
		{
			if (file != null)
			{
				file.Unlock(0, 1);
				file.Close();
				file = null;
			}
		}
	}
}

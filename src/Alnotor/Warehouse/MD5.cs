using System;
using System.Text;

namespace Alnotor.Warehouse
{
	/// <summary>
	/// MD5 hashes of passwords.
	/// </summary>
	public static class MD5
	{
		private static byte[] Hash(string text)
		{
			using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
			{
				return md5.ComputeHash(Encoding.UTF8.GetBytes(text));
			}
		}

		/// <summary>
		/// The MD5 of the text's UTF-8 bytes as lowercase hex.
		/// </summary>
		public static string ComputeMD5HashFromString(string text)
		{
			return BitConverter.ToString(Hash(text)).Replace("-", "").ToLowerInvariant();
		}

		/// <summary>
		/// The same hash in Base64, its other text form.
		/// </summary>
		public static string Digest(string text)
		{
			return Convert.ToBase64String(Hash(text));
		}

		public static bool IsMD5FromEmptyString(string hash)
		{
			return string.Equals(hash, ComputeMD5HashFromString(""), StringComparison.OrdinalIgnoreCase) || hash == Digest("");
		}
	}
}

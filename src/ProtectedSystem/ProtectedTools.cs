using System;

namespace ProtectedSystem
{
	/// <summary>
	/// Text form of the saved bytes; the check against edits lives in the bytes themselves.
	/// </summary>
	public static class ProtectedTools
	{
		public static string EncryptString(byte[] data)
		{
			return Convert.ToBase64String(data);
		}

		/// <summary>
		/// Text that isn't Base64 gives an empty array.
		/// </summary>
		public static byte[] DencryptString(string text)
		{
			try
			{
				return Convert.FromBase64String(text);
			}
			catch (FormatException)
			{
				return new byte[0];
			}
		}
	}
}

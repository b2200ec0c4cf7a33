using System;
using System.Text;

namespace LUFAPI.net.encryption
{
	public class XOR
	{
		public static string encrypt(string text, string key)
		{
			return Convert.ToBase64String(xor(Encoding.UTF8.GetBytes(text), key));
		}

		public static string decrypt(string text, string key)
		{
			return Encoding.UTF8.GetString(xor(Convert.FromBase64String(text), key));
		}

		private static byte[] xor(byte[] bytes, string key)
		{
			byte[] keyBytes = Encoding.UTF8.GetBytes(key);
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = (byte)(bytes[i] ^ keyBytes[i % keyBytes.Length]);
			}
			return bytes;
		}
	}
}

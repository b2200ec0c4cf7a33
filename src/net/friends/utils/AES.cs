using System;
using System.Security.Cryptography;
using System.Text;

namespace LUFAPI.net.friends.utils
{
	public class AES
	{
		public static string decrypt(string text, string key, string initializationVector)
		{
			Aes aes = Aes.Create();
			aes.Key = Encoding.UTF8.GetBytes(key);

			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), Encoding.UTF8.GetBytes(initializationVector)));
		}
	}
}

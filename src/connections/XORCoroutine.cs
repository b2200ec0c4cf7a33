using System.Collections;

using UnityEngine;

using LUFAPI.net.encryption;

namespace LUFAPI.connections
{
	public class XORCoroutine : MonoBehaviour
	{
		public delegate void ReturnFunction(string result);

		private static XORCoroutine instance;

		public void encrypt(string text, string key, ReturnFunction returnFunction)
		{
			StartCoroutine(encryptAfterFrame(text, key, returnFunction));
		}

		private IEnumerator encryptAfterFrame(string text, string key, ReturnFunction returnFunction)
		{
			//frame wait
			yield return null;

			returnFunction(XOR.encrypt(text, key));
		}

		public static XORCoroutine Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject _go = new GameObject ();
					_go.name = "XORCoroutine";
					instance = _go.AddComponent<XORCoroutine>();
				}
				return instance;
			}
		}
	}
}

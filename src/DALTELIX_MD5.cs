using UnityEngine;

public class DALTELIX_MD5 {

}

namespace MD5
{
	/*
	 * Streaming MD5 digest: init, update with characters (hashed as their UTF-8 bytes) as many
	 * times as needed, md5final, then toHexString gives the 32 lower-case hexadecimal digits.
	 */
	public class MD5
	{
		private System.Security.Cryptography.IncrementalHash hash;
		private byte[] digest;

		public void init()
		{
			hash = System.Security.Cryptography.IncrementalHash.CreateHash(System.Security.Cryptography.HashAlgorithmName.MD5);
		}

		public void update(char[] data, ulong length)
		{
			hash.AppendData(System.Text.Encoding.UTF8.GetBytes(data, 0, (int)length));
		}

		public void md5final()
		{
			digest = hash.GetHashAndReset();
			hash.Dispose();
		}

		public string toHexString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(digest.Length * 2);
			foreach (byte b in digest)
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}
	}
}

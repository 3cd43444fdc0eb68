/*
 * Encrypts strings to bytes and back with one RSA key pair kept in a CSP blob file. FromCspBlob
 * loads that file, or creates a 2048-bit key and saves it when the file is absent, then wraps the
 * provider. Encrypt and Decrypt convert through UTF-8 and use PKCS#1 v1.5 padding, and Dispose
 * releases the provider.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace East.WordTalker.Common
{
	/// <summary>
	/// ファイルに保存した RSA 鍵で文字列を暗号化・復号します。
	/// </summary>
	public sealed class RSAKeyStore : IDisposable
	{
		readonly RSACryptoServiceProvider rsa;

		RSAKeyStore(RSACryptoServiceProvider rsa)
		{
			this.rsa = rsa;
		}

		/// <summary>
		/// CSP BLOB ファイルから鍵を読み込みます。ファイルが無ければ新しい鍵を作って保存します。
		/// </summary>
		public static RSAKeyStore FromCspBlob(string path)
		{
			if (File.Exists(path))
			{
				var rsa = new RSACryptoServiceProvider();
				rsa.ImportCspBlob(File.ReadAllBytes(path));
				return new RSAKeyStore(rsa);
			}
			var created = new RSACryptoServiceProvider(2048);
			// The exported blob includes the private parameters, so a later load of this file can
			// decrypt as well as encrypt.
			File.WriteAllBytes(path, created.ExportCspBlob(true));
			return new RSAKeyStore(created);
		}

		public byte[] Encrypt(string text)
		{
			return this.rsa.Encrypt(Encoding.UTF8.GetBytes(text), false);
		}

		public string Decrypt(byte[] data)
		{
			return Encoding.UTF8.GetString(this.rsa.Decrypt(data, false));
		}

		public void Dispose()
		{
			this.rsa.Dispose();
		}
	}
}

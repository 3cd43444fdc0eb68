/*
 * Keeps the sign-in name and password for the reading service in the current user's preferences as
 * RSA-encrypted text. Save and Load both use the key blob at AppPath.AddinCspFilePath. Load
 * returns false when nothing is stored or decryption fails, logging the failure as a warning.
 * Clear wipes both the in-memory values and the stored bytes.
 */
using System.Net;
using System;
using East.WordTalker.Preferences;
using East.WordTalker.Common;

namespace East.WordTalker.AccessReading
{
	class AccessReadingCredential : NetworkCredential
	{
		public bool Load()
		{
			byte[] encrypted = AddInPreference.CurrentUser.AccessReadingLogin;
			if (encrypted.Length > 0)
			{
				try
				{
					using (RSAKeyStore rsa = RSAKeyStore.FromCspBlob(AppPath.AddinCspFilePath))
					{
						var text = rsa.Decrypt(encrypted);

						var split = text.Split('\t');
						// Exactly two tab-separated parts are required, so a tab inside the name
						// or password makes Load return false.
						if (split.Length == 2)
						{
							UserName = split[0];
							Password = split[1];
							return true;
						}
					}
				}
				catch (Exception ex)
				{
					AddInTrace.TraceWarning(ex);
				}
			}
			return false;
		}

		public void Save()
		{
			using (RSAKeyStore rsa = RSAKeyStore.FromCspBlob(AppPath.AddinCspFilePath))
			{
				byte[] encrypted = rsa.Encrypt(string.Join("\t", UserName, Password));

				AddInPreference.CurrentUser.AccessReadingLogin = encrypted;
			}
		}

		public void Clear()
		{
			UserName = string.Empty;
			Password = string.Empty;
			AddInPreference.CurrentUser.AccessReadingLogin = new byte[0];
		}
	}
}

/*
 * Holds the Dropbox access token and account, and keeps the token in the per-user add-in
 * preference, encrypted with an RSA key loaded from a CSP blob file. Load returns true only when a
 * stored value decrypts to a token in the current format. Empty data, a decryption error or an
 * old-format value all return false and leave AccessToken unchanged.
 */
using System;
using System.Security.Cryptography;
using Dropbox.Api.Users;
using East.WordTalker.Preferences;
using East.WordTalker.Common;

namespace East.WordTalker.DropBox
{
  public class DropBoxLoginSession
  {
    public DropBoxLoginSession(string accessToken = null)
    {
      AccessToken = accessToken;
    }

    public string AccessToken { get; private set; }

    public FullAccount Account { get; set; }

    public bool Load()
    {
      byte[] encrypted = AddInPreference.CurrentUser.DropBoxUserLogin;
      // An empty array means nothing is saved; Clear writes one.
      if (encrypted.Length > 0)
      {
        try
        {
          using (var key = RSAKeyStore.FromCspBlob(AppPath.AddinCspFilePath))
          {
            string plain = key.Decrypt(encrypted);
            if (plain.Contains("\t")) // "\t" is a delimiter in the preference before 1.0.1u.
            {
              // An old-format value is rejected, so the user has to log in again.
              return false;
            }
            AccessToken = plain;
            return true; 
          }
        }
        catch 
        {
        }
      }
      return false;
    }

    public void Save()
    {
      using (var key = RSAKeyStore.FromCspBlob(AppPath.AddinCspFilePath))
      {
        var encrypted = key.Encrypt(AccessToken);
        AddInPreference.CurrentUser.DropBoxUserLogin = encrypted;
      }
    }
    public void Clear()
    {
      AccessToken = string.Empty;
      // With an empty array stored, the next Load returns false.
      AddInPreference.CurrentUser.DropBoxUserLogin = new byte[0];
    }
  }
}

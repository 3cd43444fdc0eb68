/*
 * Copies every voice token that SAPI lists into the machine registry under the Speech voice tokens
 * key, and deletes those copies again. RegisterVoices names each key after the last segment of the
 * token Id. It writes every data value of the token and then an Attributes subkey.
 * UnregisterVoices builds the same key paths and removes them. It skips tokens whose Id already
 * lies under that key.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

using Microsoft.Win32;
using SpeechLib;
using System.Speech.Synthesis;

namespace East.WordTalker.Core
{
	class SpVoiceSetup
	{

		/// <summary>
		/// System.Speech で使用可能な音声を
		/// SpVoice で使用できる対象としてレジストリに登録します
		/// </summary>
		public static void RegisterVoices()
		{
			const string basePath = @"Software\Microsoft\Speech\Voices\Tokens";
			SpVoice spVoice = new SpVoiceClass();
			foreach (SpObjectToken token in spVoice.GetVoices("", ""))
			{
				// Path.GetFileName keeps only the text after the last backslash of the token Id,
				// so an Id ending in "\VoiceA" becomes basePath + "\VoiceA".
				string path = Path.Combine(basePath, Path.GetFileName(token.Id));
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(path))
				{
					// Values are read by position until EnumValues throws, so a data key with no
					// values copies nothing and still goes on to the attributes.
					int index = 0;
					try
					{
						while (true)
						{
							string name = token.DataKey.EnumValues(index);
							string value = token.DataKey.GetStringValue(name);
							key.SetValue(name, value);
							++index;
						}
					}
					catch (COMException)	// ランタイム エラー -2147024858(80070026) ファイルの終端に達した場合。
					{
					}
					using (RegistryKey sub = key.CreateSubKey("Attributes"))
					{
						// Exactly these six attributes are copied, whatever other attributes the
						// token has.
						string[] attributes = new string[] { "Age", "Gender", "Language", "Name", "Vendor", "Version" };
						foreach (string attr in attributes)
						{
							sub.SetValue(attr, token.GetAttribute(attr));
						}
					}
				}
			}
		}

		/// <summary>
		/// SpVoice で使用できる対象として登録した音声を
		/// レジストリから削除します
		/// </summary>
		public static void UnregisterVoices()
		{
			const string basePath = @"Software\Microsoft\Speech\Voices\Tokens";
			SpVoice spVoice = new SpVoiceClass();
			foreach (SpObjectToken token in spVoice.GetVoices("", ""))
			{
				// A token already under the base key is the system's own voice, not a copy.
				if (token.Id.StartsWith(@"HKEY_LOCAL_MACHINE\" + basePath, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				// The path is derived exactly as in RegisterVoices, and passing false means a key
				// that was never created is ignored instead of raising an error.
				string path = Path.Combine(basePath, Path.GetFileName(token.Id));
				Registry.LocalMachine.DeleteSubKeyTree(path, false);
			}

		}

	}
}

/*
 * Builds one static catalog of voices when the type is first used. It takes every enabled
 * System.Speech voice, then adds SAPI tokens whose Name is new and whose Language attribute parses
 * as a hexadecimal culture id. The catalog is keyed by name and split into ja-JP and en-US lists;
 * the first voice in each list becomes the default. GetVoice looks voices up by name, and CleanUp
 * empties the catalog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Resources;


using System.Globalization;
using System.Speech.Synthesis;
using SpeechLib;

namespace East.WordTalker.Core
{
	/// <summary>
	/// 音声合成の選択肢情報
	/// </summary>
	public class TtsVoice
	{

		/// <summary>
		/// TTS 一覧情報を取得します。
		/// </summary>
		private static Dictionary<string, TtsVoice> ttsMap;

		/// <summary>
		/// TTS 一覧情報を初期化します。
		/// </summary>
		static TtsVoice()
		{
			Refresh();
		}

		/// <summary>
		/// TTS 一覧情報を更新します。
		/// </summary>
		private static void Refresh()
		{
			using (SpeechSynthesizer synthesizer = new SpeechSynthesizer())
			{
				var voices = synthesizer.GetInstalledVoices().Where(e => e.Enabled).
					Select(e => new TtsVoice
					{
						Name = e.VoiceInfo.Name,
						VoiceData = e.VoiceInfo,
						Culture = e.VoiceInfo.Culture
					}).ToList();

				try
				{
					// A COMException ends the SAPI scan but keeps every voice gathered until then.
					foreach (SpObjectToken token in new SpVoiceClass().GetVoices("", ""))
					{
						int cultureId = 0;
						string name = token.GetAttribute("Name");
						// The check runs against the growing list, so a System.Speech voice wins a
						// name clash, a repeated SAPI name is skipped, and the dictionary keys
						// stay unique.
						if (!voices.Select(e => e.Name).Contains(name))
						{
							string culture = token.GetAttribute("Language");

							// Language is read as hexadecimal, so "411" parses to 1041; a value
							// such as "411;409" fails to parse and that token is skipped.
							if (int.TryParse(culture, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out cultureId))
							{
								CultureInfo cultureInfo = CultureInfo.GetCultureInfo(cultureId);
								voices.Add(new TtsVoice
								{
									Name = name,
									VoiceData = token,
									Culture = cultureInfo
								});
							}
						}
					}
				}
				catch (COMException)
				{
				}
				ttsMap = voices.ToDictionary(e => e.Name);
				JapaneseTts = voices.Where(e => e.Culture.Equals(CultureInfo.GetCultureInfo("ja-JP"))).ToList();
				EnglishTts = voices.Where(e => e.Culture.Equals(CultureInfo.GetCultureInfo("en-US"))).ToList();
				// Installed is true only when at least one Japanese and at least one English voice
				// exist.
				Installed = JapaneseTts.Any() && EnglishTts.Any();
				// Each default is null when its list is empty.
				DefaultJapaneseTts = JapaneseTts.FirstOrDefault();
				DefaultEnglishTts = EnglishTts.FirstOrDefault();
			}
		}


		/// <summary>
		/// 保持している音声合成のリソースを解放します。
		/// </summary>
		public static void CleanUp()
		{
			// Keys are copied first, so removing entries does not disturb the loop.
			foreach (string name in ttsMap.Keys.ToList())
			{
				TtsVoice tts = ttsMap[name];
				tts.VoiceData = null;
				ttsMap.Remove(name);
			}
			// Refresh is called only from the static constructor, so the catalog is not rebuilt
			// after this.
			ttsMap = null;
		}

		/// <summary>
		/// 音声合成がインストールされていることを示す値を取得します。
		/// </summary>
		public static bool Installed { get; private set; }
		/// <summary>
		/// 日本語対応音声合成一覧を取得します。
		/// </summary>
		public static List<TtsVoice> JapaneseTts { get; private set; }
		/// <summary>
		/// 英語対応音声合成一覧を取得します。
		/// </summary>
		public static List<TtsVoice> EnglishTts { get; private set; }

		/// <summary>
		/// 既定の日本語音声合成を取得します。
		/// </summary>
		public static TtsVoice DefaultJapaneseTts { get; private set; }
		/// <summary>
		/// 既定の英語音声合成を取得します。
		/// </summary>
		public static TtsVoice DefaultEnglishTts { get; private set; }

		/// <summary>
		/// 音声エンジンの名称を取得、または設定します。<para/>
		/// System.Speech.Synthesizer.SelectVoice には Name を使用します。
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 音声データを取得、または設定します。<para/>
		/// System.Speech の場合は VoiceInfo、SpVoice の場合は SpObjectToken です。
		/// </summary>
		public object VoiceData { get; set; }

		/// <summary>
		/// TTS で使用する言語情報を取得、または更新します。
		/// </summary>
		public CultureInfo Culture { get; set; }

		/// <summary>
		/// 指定した名称の音声合成情報を取得します。
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static TtsVoice GetVoice(string name)
		{
			// A null or empty name throws, while an unknown name returns null.
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name");
			}

			TtsVoice voice = null;
			ttsMap.TryGetValue(name, out voice);
			return voice;
		}

	}
}

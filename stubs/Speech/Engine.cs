// Stand-in for the speech engine (System.Speech and SAPI voices), which this machine does not have.
// It "speaks" SSML a word at a time on the caller's thread, reports each word's position in the
// SSML text and writes what is heard as one line to standard output.
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Speech.Synthesis
{
	internal static class Engine
	{
		/// <summary>
		/// Speaks the SSML; a word is a run of letters or digits of one script (each kanji on its own),
		/// or a &lt;sub&gt; element. Returns false when stopped midway.
		/// </summary>
		internal static bool Run(string xml, string voice, int volume, int rate, Func<bool> stopped, Action<int, int> word)
		{
			var heard = new StringBuilder();
			double ms = 30 * Math.Pow(3, -rate / 10.0);
			bool done = true;
			for (int i = 0; i < xml.Length && done;)
			{
				if (xml[i] == '<')
				{
					int close = xml.IndexOf('>', i) + 1;
					string tag = xml.Substring(i, close - i);
					if (tag.StartsWith("<sub"))
					{
						int end = xml.IndexOf("</sub>", close) + 6;
						string alias = WebUtility.HtmlDecode(Regex.Match(tag, "alias=\"([^\"]*)\"").Groups[1].Value);
						if (done = !stopped())
						{
							heard.Append(alias);
							word(i, end - i);
							Thread.Sleep((int)(ms * Math.Max(1, alias.Split(' ').Length)));
						}
						close = end;
					}
					else if (tag.StartsWith("<break") && (done = !stopped()))
					{
						heard.Append('…');
						Thread.Sleep(int.Parse("0" + Regex.Match(tag, "time=\"(\\d+)ms\"").Groups[1].Value) / 10);
					}
					i = close;
				}
				else
				{
					int n = 0;
					while (i + n < xml.Length && Kind(xml[i + n]) > 0 && Kind(xml[i + n]) == Kind(xml[i]) && (n == 0 || Kind(xml[i]) < 4))
					{
						n++;
					}
					if (n == 0)
					{
						heard.Append(char.IsControl(xml[i]) ? ' ' : xml[i]);
						i++;
					}
					else if (done = !stopped())
					{
						heard.Append(xml, i, n);
						word(i, n);
						Thread.Sleep((int)ms);
						i += n;
					}
				}
			}
			Console.WriteLine($"[speech] {voice} (volume {volume}, rate {rate}): {heard}{(done ? "" : " … [cancelled]")}");
			return done;
		}

		/// <summary>
		/// 0: not part of a word; 1: Latin letters and digits; 2: hiragana; 3: katakana; 4: any other letter (one a word).
		/// </summary>
		static int Kind(char c) => !char.IsLetterOrDigit(c) ? 0 : c < 0x3000 ? 1 : c >= 0x3040 && c < 0x30A0 ? 2 : c >= 0x30A0 && c < 0x3100 ? 3 : 4;
	}
}

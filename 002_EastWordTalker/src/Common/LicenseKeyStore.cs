/*
 * Decides the license state from a key and a trial start date kept in the registry. The key is
 * checked once against the license server and the result is cached; without a verified key, the
 * status depends on 30 days counted from the first trial read.
 */
using System;
using System.Configuration;
using System.Net.Http;
using East.WordTalker.Preferences;

namespace East.WordTalker.Common
{
	/// <summary>
	/// ライセンスの状態を管理します。試用期間の開始日とライセンスキーはユーザーのレジストリに保存します。
	/// </summary>
	public static class LicenseKeyStore
	{
		static readonly TimeSpan TrialLength = TimeSpan.FromDays(30);
		static readonly RegistryValueProvider provider = new RegistryValueProvider(@"Software\East\WordTalker");
		/// <summary>
		/// Null until the first Status read or Refresh. StoreLic leaves it as it is, so Refresh
		/// must be called after storing a key for Status to change.
		/// </summary>
		static bool? verified;

		/// <summary>
		/// 保存したライセンスが認証されれば Verified、試用期間中は Trial、それ以外は Disabled です。
		/// </summary>
		public static LicenseStatus Status
		{
			get
			{
				if (verified == null)
				{
					Refresh();
				}
				return verified == true ? LicenseStatus.Verified
					: TrialTimeSpan > TimeSpan.Zero ? LicenseStatus.Trial : LicenseStatus.Disabled;
			}
		}

		/// <summary>
		/// 試用期間の残り時間。最初に使われた時に開始日を保存します。
		/// </summary>
		public static TimeSpan TrialTimeSpan
		{
			get
			{
				var start = provider.GetValue("TrialStart", DateTime.MinValue);
				if (start == DateTime.MinValue)
				{
					provider.SetValue("TrialStart", start = DateTime.Now);
				}
				// A trial started 10 days ago leaves 20 days, so Status is Trial; one started 31
				// days ago gives a negative span, so Status is Disabled.
				var span = start + TrialLength - DateTime.Now;
				// 開始日が未来の日付なら試用期間は終わったものとします。
				return span > TrialLength ? TimeSpan.Zero : span;
			}
		}

		/// <summary>
		/// ライセンスサーバーにキーを問い合わせます。サーバーが認めた時だけ true です。
		/// </summary>
		public static bool Verify(string key)
		{
			try
			{
				using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
				{
					var uri = new Uri(new Uri(ConfigurationManager.AppSettings["License.Url"]), "verify?key=" + Uri.EscapeDataString(key));
					var response = client.GetAsync(uri).WaitAndResult();
					// The trimmed body must be exactly OK; a failing status, a timeout or any
					// other exception gives false.
					return response.IsSuccessStatusCode && response.Content.ReadAsStringAsync().WaitAndResult().Trim() == "OK";
				}
			}
			catch (Exception ex)
			{
				AddInTrace.TraceWarning(ex);
				return false;
			}
		}

		public static void StoreLic(string key)
		{
			provider.SetValue("LicenseKey", key);
		}

		/// <summary>
		/// 保存したライセンスを読み直して認証し直します。
		/// </summary>
		public static void Refresh()
		{
			var key = provider.GetValue("LicenseKey", string.Empty);
			verified = key.Length > 0 && Verify(key);
		}
	}
}

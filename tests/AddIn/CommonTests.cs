/*
 * Checks the add-in's shared services that keep state in the user's registry: the licence trial
 * and key checks, encrypted saved logins, range-checked reading preferences, a registry-backed
 * list, tracing, range view models and the ribbon XML's links to its callbacks and images. Tests
 * that touch the add-in's key work inside Saved, which records the named values and the key file
 * and then puts them back and refreshes the licence store; the others use a separate test key they
 * clear themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using East.WordTalker.AccessReading;
using East.WordTalker.Common;
using East.WordTalker.DropBox;
using East.WordTalker.Preferences;
using Microsoft.Win32;
using Xunit;

namespace East.WordTalker.Tests
{
	/// <summary>The licence and login values are the add-in's own: run alone so other tests never see them changed.</summary>
	[CollectionDefinition(nameof(CommonTests), DisableParallelization = true)]
	public class CommonCollection { }

	[Collection(nameof(CommonTests))]
	public class CommonTests
	{
		const string AddInKey = @"Software\East\WordTalker";
		const string TestKey = @"Software\East\WordTalker.CommonTests";

		/// <summary>Puts the named values of the add-in's key (and the RSA key file) back as they were.</summary>
		sealed class Saved : IDisposable
		{
			/// <summary>
			/// Name, value and kind; a null value marks a value that did not exist, which Dispose
			/// deletes rather than writes.
			/// </summary>
			readonly List<Tuple<string, object, RegistryValueKind>> values = new List<Tuple<string, object, RegistryValueKind>>();
			/// <summary>
			/// Read when Saved is made, before the test can delete or rewrite the file.
			/// </summary>
			readonly byte[] keyFile = File.Exists(AppPath.AddinCspFilePath) ? File.ReadAllBytes(AppPath.AddinCspFilePath) : null;

			public Saved(params string[] names)
			{
				using (var key = Registry.CurrentUser.CreateSubKey(AddInKey))
				{
					foreach (var name in names)
					{
						var value = key.GetValue(name);
						// GetValueKind is only asked for a value that exists; Unknown marks an
						// absent one.
						this.values.Add(Tuple.Create(name, value, value == null ? RegistryValueKind.Unknown : key.GetValueKind(name)));
					}
				}
			}

			public void Dispose()
			{
				using (var key = Registry.CurrentUser.CreateSubKey(AddInKey))
				{
					foreach (var v in this.values)
					{
						if (v.Item2 == null) key.DeleteValue(v.Item1, false);
						else key.SetValue(v.Item1, v.Item2, v.Item3);
					}
				}
				if (this.keyFile == null) File.Delete(AppPath.AddinCspFilePath);
				else File.WriteAllBytes(AppPath.AddinCspFilePath, this.keyFile);
				LicenseKeyStore.Refresh();
			}
		}

		/// <summary>
		/// The trial start is written as a local-time "yyyyMMddHHmmss" string.
		/// </summary>
		static void SetTrialStart(DateTime start)
		{
			using (var key = Registry.CurrentUser.CreateSubKey(AddInKey))
			{
				key.SetValue("TrialStart", start.ToString("yyyyMMddHHmmss"));
			}
		}

		[Fact]
		public void TrialStartedInTheFutureIsDisabled()
		{
			using (new Saved("TrialStart"))
			{
				// A start 400 days ahead leaves a non-positive trial span and disables the add-in.
				SetTrialStart(DateTime.Now.AddDays(400));

				Assert.True(LicenseKeyStore.TrialTimeSpan <= TimeSpan.Zero);
				Assert.Equal(LicenseStatus.Disabled, LicenseKeyStore.Status);
			}
		}

		[Fact]
		public void KeyTheServerDoesNotConfirmIsRefused()
		{
			using (new Saved("TrialStart", "LicenseKey"))
			{
				// With the trial 40 days past, an unconfirmed key fails Verify, and storing it
				// anyway still leaves the status Disabled after a refresh.
				SetTrialStart(DateTime.Now.AddDays(-40));
				Assert.False(LicenseKeyStore.Verify("ABCD-EFGH-IJKL-MNOP"));

				LicenseKeyStore.StoreLic("ABCD-EFGH-IJKL-MNOP");
				LicenseKeyStore.Refresh();
				Assert.Equal(LicenseStatus.Disabled, LicenseKeyStore.Status);
			}
		}

		[Fact]
		public void SavedLoginsAreEncryptedAndLoadBack()
		{
			using (new Saved("AccessReadingLogin", "DropBoxUserLogin"))
			{
				// Removing the key file first shows that saving a login creates it.
				File.Delete(AppPath.AddinCspFilePath);
				new AccessReadingCredential { UserName = "reader", Password = "p@ss wörd" }.Save();
				Assert.True(File.Exists(AppPath.AddinCspFilePath));
				// The stored login bytes must not contain the user name as UTF-8 text.
				Assert.DoesNotContain("reader", Encoding.UTF8.GetString(AddInPreference.CurrentUser.AccessReadingLogin));

				var credential = new AccessReadingCredential();
				Assert.True(credential.Load());
				Assert.Equal("reader", credential.UserName);
				Assert.Equal("p@ss wörd", credential.Password);
				// Clear removes the saved login, so a new credential finds nothing to load.
				credential.Clear();
				Assert.False(new AccessReadingCredential().Load());

				new DropBoxLoginSession("token-123").Save();
				var session = new DropBoxLoginSession();
				Assert.True(session.Load());
				Assert.Equal("token-123", session.AccessToken);
			}
		}

		[Fact]
		public void LoginsInAnOldFormAreNotLoaded()
		{
			using (new Saved("AccessReadingLogin", "DropBoxUserLogin"))
			{
				// Values containing a tab save, but the older form is refused on load.
				new DropBoxLoginSession("user\ttoken").Save();
				Assert.False(new DropBoxLoginSession().Load());

				new AccessReadingCredential { UserName = "a\tb", Password = "c" }.Save();
				Assert.False(new AccessReadingCredential().Load());
			}
		}

		[Fact]
		public void ReadingPreferenceRefusesValuesOutOfRange()
		{
			var provider = new RegistryValueProvider(TestKey);
			try
			{
				var preference = new ReadingPreference(provider);
				// 1.25 is accepted, while a 5.1 pause, speaker 3 and an English word pause of 1.1
				// are out of range.
				preference.ReadingPauseSec = 1.25;
				Assert.Throws<ArgumentOutOfRangeException>(() => preference.ReadingPauseSec = 5.1);
				Assert.Throws<ArgumentOutOfRangeException>(() => preference.Speaker = 3);
				Assert.Throws<ArgumentOutOfRangeException>(() => preference.English.WordReadingPauseSec = 1.1);
			}
			finally
			{
				// Clearing in finally removes the test key's values even when an assert fails.
				provider.Clear();
			}
		}

		[Fact]
		public void RegistryListKeepsItsOrderAndItemsAfterARemoval()
		{
			var list = new RegistryValueCollection(TestKey + @"\List");
			try
			{
				// Twelve items, two removed from the middle, then one added: order is kept and the
				// gaps close, so v12 ends at index 10 of eleven.
				foreach (var n in Enumerable.Range(0, 12)) list.Add("v" + n);
				Assert.Equal(Enumerable.Range(0, 12).Select(n => "v" + n), list);
				Assert.True(list.Remove("v1"));
				Assert.True(list.Remove("v5"));
				list.Add("v12");
				Assert.Equal(new[] { "v0", "v2", "v3", "v4", "v6", "v7", "v8", "v9", "v10", "v11", "v12" }, list);
				Assert.Equal(10, list.IndexOf("v12"));
				Assert.Equal("v12", list[10]);
			}
			finally
			{
				list.Clear();
			}
		}

		[Fact]
		public void MeasurementTracesAMessageWithBraces()
		{
			using (var measurement = AddInTrace.Measure())
			{
				// The braces must not be read as format placeholders when traced; the test passes
				// if nothing throws.
				measurement.Write("{ index = 1 }");
			}
		}

		[Fact]
		public void RangeViewModelsClampAndNotify()
		{
			var model = new RangeViewModel(-10, 10, 0);
			var changed = new List<string>();
			model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
			// Out-of-range values are clamped to the bounds, each change raising Value; setting
			// Max raises its own name.
			model.Value = 15;
			Assert.Equal(10, model.Value);
			model.Value = -15;
			Assert.Equal(-10, model.Value);
			model.Max = 20;
			Assert.Equal(new[] { "Value", "Value", "Max" }, changed);

			var pause = new DoubleRangeViewModel(0, 5, 1, 0.1);
			// 7.5 is clamped to the upper bound 5.
			pause.Value = 7.5;
			Assert.Equal(5, pause.Value);
		}

		[Fact]
		public void RibbonXmlNamesCallbacksAndImagesThatExist()
		{
			XDocument xml;
			using (var stream = typeof(AddInRibbon).Assembly.GetManifestResourceStream("East.WordTalker.AddInRibbon.xml"))
			{
				xml = XDocument.Load(stream);
			}
			var attributes = xml.Descendants().Attributes().ToList();
			// Attributes starting with "on" or "get", or named loadImage, name callbacks, each of
			// which must be a public method on AddInRibbon.
			var callbacks = attributes.Where(a => a.Name.LocalName.StartsWith("on") || a.Name.LocalName.StartsWith("get") || a.Name.LocalName == "loadImage");
			Assert.All(callbacks, a => Assert.NotNull(typeof(AddInRibbon).GetMethod(a.Value)));

			var ids = attributes.Where(a => a.Name.LocalName == "id").Select(a => a.Value).ToList();
			// Every id in the XML must be unique.
			Assert.Equal(ids.Count, ids.Distinct().Count());
			// Public methods starting lower-case with an underscore are per-control handlers: the
			// text before the first underscore must be an id in the XML.
			var named = typeof(AddInRibbon).GetMethods().Where(m => !m.IsSpecialName).Select(m => m.Name).Where(n => n.Contains("_") && char.IsLower(n[0]));
			Assert.All(named, n => Assert.Contains(n.Substring(0, n.IndexOf('_')), ids));

			var images = attributes.Where(a => a.Name.LocalName == "image").Select(a => a.Value)
				.Concat(new[] { "collapse", "expand", "speaker0", "speaker1", "speaker2" });
			Assert.All(images, n => Assert.IsType<Bitmap>(Properties.Resources.ResourceManager.GetObject(n)));
		}
	}
}

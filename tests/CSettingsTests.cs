/*
 * Tests the two settings stores. CAppConfiguration is pointed at a program path that mProgram
 * builds in a fresh temp folder with a config file beside it, so a change written by one instance
 * can be read back by another. CSSettings is static and works on the test program's own
 * configuration, so its tests share one store for the whole run.
 */
using System;
using System.IO;
using brivatia.online.sync.common.settings;
using Xunit;

namespace brivatia.online.sync.common.tests
{
	public class CSettingsTests
	{
		[Fact]
		public void ExeConfigurationReadsUpdatesAddsAndReloads()
		{
			string strExe = mProgram("<add key=\"Mode\" value=\"full\" />");
			var cfg = new CAppConfiguration(strExe);
			Assert.Equal("full", cfg.GetAppSetting("Mode"));
			Assert.Equal(new[] { "Mode" }, cfg.SettingsList.Keys);

			cfg.SetAppSetting("Mode", "part");
			cfg.SetAppSetting("Year", "2024");
			// A new instance over the same path sees both the changed key and the added one, so
			// SetAppSetting writes to the file at once.
			var reread = new CAppConfiguration(strExe);
			Assert.Equal("part", reread.GetAppSetting("Mode"));
			Assert.Equal("2024", reread.GetAppSetting("Year"));
			Assert.Equal(2, reread.SettingsList.Count);

			reread.SetAppSetting("Mode", "none");
			// cfg keeps the values it loaded until RefreshApp reads the file again.
			Assert.Equal("part", cfg.GetAppSetting("Mode"));
			cfg.RefreshApp();
			Assert.Equal("none", cfg.GetAppSetting("Mode"));
			Assert.Equal(string.Empty, cfg.GetAppSetting("Missing"));
			Directory.Delete(Path.GetDirectoryName(strExe), true);
		}

		[Fact]
		public void ProcessSettingsLoadFromTheProgramConfig()
		{
			// Relies on the test program's own config holding Server, Interval, Active and an
			// encoded Password.
			CSSettings.LoadAppSettings();
			Assert.Equal("127.0.0.1", CSSettings.GetString("Server"));
			Assert.Equal(30, CSSettings.GetInt("Interval"));
			Assert.True(CSSettings.GetBool("Active"));
			Assert.Equal("secret", CSSettings.GetStringEncoded("Password"));

			// The job13. and rules. prefixes keep the keys of the two tests apart in the shared
			// static store.
			CSSettings.SetString("job13.s", "a");
			CSSettings.SetInt("job13.i", 5);
			CSSettings.SetBool("job13.b", true);
			CSSettings.SetStringEncoded("job13.se", "Аб");
			CSSettings.SetIntEncoded("job13.ie", 6);
			CSSettings.SetBoolEncoded("job13.be", true);
			Assert.Equal("a", CSSettings.GetString("job13.s", "d"));
			Assert.Equal(5, CSSettings.GetInt("job13.i", 1));
			Assert.True(CSSettings.GetBool("job13.b", false));
			// The encoded setters store the Base64 text, which GetString returns without decoding.
			Assert.Equal("0JDQsQ==", CSSettings.GetString("job13.se"));
			Assert.Equal("Аб", CSSettings.GetStringEncoded("job13.se", "d"));
			Assert.Equal(6, CSSettings.GetIntEncoded("job13.ie"));
			Assert.Equal(6, CSSettings.GetIntEncoded("job13.ie", 1));
			Assert.True(CSSettings.GetBoolEncoded("job13.be"));
			Assert.True(CSSettings.GetBoolEncoded("job13.be", false));
		}

		[Fact]
		public void EmptyAndUnparsableValuesGiveTheDefaults()
		{
			CSSettings.SetString("rules.empty", string.Empty);
			CSSettings.SetString("rules.bad", "12a");
			CSSettings.SetStringEncoded("rules.empty64", string.Empty);
			CSSettings.SetString("rules.bad64", "%%%");
			CSSettings.SetStringEncoded("rules.text64", "yes");

			// An empty value counts as unset and gives the default. Text that does not parse gives
			// the default passed in, or 0 and false when none is passed.
			Assert.Equal("d", CSSettings.GetString("rules.empty", "d"));
			Assert.Equal(string.Empty, CSSettings.GetString("rules.missing"));
			Assert.Equal(7, CSSettings.GetInt("rules.empty", 7));
			Assert.Equal(7, CSSettings.GetInt("rules.bad", 7));
			Assert.Equal(0, CSSettings.GetInt("rules.bad"));
			Assert.True(CSSettings.GetBool("rules.empty", true));
			Assert.True(CSSettings.GetBool("rules.bad", true));
			Assert.False(CSSettings.GetBool("rules.bad"));
			Assert.Equal(string.Empty, CSSettings.GetString("rules.empty64"));
			// Text that is not valid Base64 gives the default rather than throwing.
			Assert.Equal(string.Empty, CSSettings.GetStringEncoded("rules.bad64"));
			Assert.Equal("d", CSSettings.GetStringEncoded("rules.bad64", "d"));
			// "yes" decodes, but it is neither an int nor read as true, so both typed getters fall
			// back to their defaults.
			Assert.Equal(7, CSSettings.GetIntEncoded("rules.text64", 7));
			Assert.Equal(0, CSSettings.GetIntEncoded("rules.text64"));
			Assert.True(CSSettings.GetBoolEncoded("rules.text64", true));
			Assert.False(CSSettings.GetBoolEncoded("rules.text64"));
		}

		private static string mProgram(string settings)
		{
			string strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strDir);
			string strExe = Path.Combine(strDir, "sync.exe");
			// The program file is left empty; the settings come from the .config written next to
			// it.
			File.WriteAllBytes(strExe, new byte[0]);
			// The settings text is inserted as is inside the appSettings element.
			File.WriteAllText(strExe + ".config", "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" + settings + "</appSettings></configuration>");
			return strExe;
		}
	}
}

/*
 * The test uses the real per-user isolated store of the assembly. It first keeps any existing
 * "user_settings" text, and in finally writes that text back, or deletes the file if there was
 * none. A truncated JSON file is written to check that UserSettings starts from its defaults and
 * that a later setting is saved again.
 */
using System.IO;
using System.IO.IsolatedStorage;
using OMS.Shared.Common.Helpers;
using OMS.Tests.ViewModels;
using OMS.Utils;
using OMS.Utils.Settings;
using Xunit;

namespace OMS.Tests.Utils;

/// <summary>
/// The user's kept settings, read from the "user_settings" file of the isolated store when the program starts.
/// </summary>
public class UserSettingsTests
{
    [Fact]
    public void A_truncated_settings_file_starts_with_the_defaults_and_is_saved_again()
    {
        var store = IsolatedStorageFile.GetUserStoreForAssembly();
        // A null here means no file existed before, so finally deletes the one the test wrote.
        var kept = store.FileExists("user_settings") ? Read(store) : null;
        try
        {
            // A save cut short leaves the file truncated.
            Write(store, "{\"ViewAll\":false,\"OfferSheetExportDirec");
            var config = DimensionListJobTests.Recorder.Of<IAppConfig>("OMS", []);

            var settings = new UserSettings(config, new LoggerFactory(nameof(UserSettingsTests)));

            // The truncated text sets ViewAll to false, yet true is expected, so the broken file
            // is not partly read.
            Assert.True(settings.ViewAll);
            settings.OfferSheetExportDirectory = "offers";
            // A second instance reads the file afresh, so the value set above must have been
            // written out as a whole, readable file.
            Assert.Equal("offers", new UserSettings(config, new LoggerFactory(nameof(UserSettingsTests))).OfferSheetExportDirectory);
        }
        finally
        {
            if (kept == null)
            {
                store.DeleteFile("user_settings");
            }
            else
            {
                Write(store, kept);
            }
        }
    }

    private static string Read(IsolatedStorageFile store)
    {
        // FileMode.Open throws when the file is absent, so Read is only called after FileExists.
        using var reader = new StreamReader(new IsolatedStorageFileStream("user_settings", FileMode.Open, store));
        return reader.ReadToEnd();
    }

    private static void Write(IsolatedStorageFile store, string text)
    {
        // FileMode.Create empties an existing file, so a shorter text leaves no tail of the old
        // one.
        using var writer = new StreamWriter(new IsolatedStorageFileStream("user_settings", FileMode.Create, store));
        writer.Write(text);
    }
}

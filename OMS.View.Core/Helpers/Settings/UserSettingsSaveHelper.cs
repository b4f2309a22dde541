using System.IO;
using System.IO.IsolatedStorage;
using Newtonsoft.Json;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;

namespace OMS.View.Core.Helpers.Settings;

/// <summary>
/// Saves the user's set-up (country, language, menu side) on this machine, in isolated storage as
/// one JSON document keyed by user: the signed-in user's own entry, or the machine default that
/// users without an entry start from.
/// </summary>
public class UserSettingsSaveHelper
{
    private const string FileName = "user_setup_settings";
    private const string DefaultKey = "default";

    private readonly SecurityManager _securityManager;
    private readonly LoggerFactory _loggerFactory;
    private readonly object _sync = new();

    public UserSettingsSaveHelper(SecurityManager securityManager, LoggerFactory loggerFactory)
    {
        _securityManager = securityManager;
        _loggerFactory = loggerFactory;
    }

    /// <summary>
    /// Saves the set-up as the signed-in user's (forCurrentUser) or as the machine default.
    /// Failures are logged and leave the stored set-up as it was.
    /// </summary>
    public void SaveUserSetupSetting(UserSettingsDto settings, bool forCurrentUser = true)
    {
        if (settings == null)
        {
            return;
        }

        var key = forCurrentUser ? _securityManager.CurrentUser?.Id?.ToString() ?? DefaultKey : DefaultKey;

        lock (_sync)
        {
            try
            {
                using var storage = IsolatedStorageFile.GetUserStoreForAssembly();
                var stored = Read(storage);
                stored[key] = settings;

                using var stream = new IsolatedStorageFileStream(FileName, FileMode.Create, storage);
                using var writer = new StreamWriter(stream);
                writer.Write(JsonConvert.SerializeObject(stored));
            }
            catch (Exception e)
            {
                _loggerFactory.Logger.Error(e.Message);
            }
        }
    }

    private static Dictionary<string, UserSettingsDto> Read(IsolatedStorageFile storage)
    {
        if (!storage.FileExists(FileName))
        {
            return new Dictionary<string, UserSettingsDto>();
        }

        using var stream = new IsolatedStorageFileStream(FileName, FileMode.Open, storage);
        using var reader = new StreamReader(stream);
        return JsonConvert.DeserializeObject<Dictionary<string, UserSettingsDto>>(reader.ReadToEnd())
               ?? new Dictionary<string, UserSettingsDto>();
    }
}

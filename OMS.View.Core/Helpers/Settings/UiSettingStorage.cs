/*
 * Keeps per-user UI settings as JSON in the user's isolated storage for this assembly. These are
 * window layout per view type, the last login, tab sessions per user, and free-form local values.
 * Init must run before the indexer, the default methods and SaveTabSessions, which use the fields
 * without null checks. Reads come from memory; each change rewrites the whole file, sometimes
 * awaited and sometimes left running through Forget. One semaphore stops loads and saves from
 * touching the file at the same time.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;

namespace OMS.View.Core.Helpers.Settings;

public class UiSettingStorage
{
    /// <summary>
    /// _settings is loaded from and saved to the file; _defaultSettings lives only in memory and is
    /// never written.
    /// </summary>
    private AppSettings _settings;
    private AppSettings _defaultSettings;
    private const string FileName = "ui_settings";
    private IsolatedStorageFile _isolatedStorage;
    private readonly LoggerFactory _loggerFactory;
    /// <summary>
    /// A count of one lets only one load or save touch the file at a time.
    /// </summary>
    private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

    public UiSettingStorage(LoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
    }

    /// <summary>
    /// The key is the type's FullName. Get falls back to a registered default, then to a fixed
    /// 800×600 window; set stores the given object and saves without awaiting.
    /// </summary>
    public UiSetting this[Type typeKey]
    {
        get => GetUi(typeKey);
        set => SetUi(value, typeKey).Forget();
    }

    /// <summary>
    /// Overwrites an existing default field by field or adds a new one. X and Y are left as they
    /// were, and WindowState is always reset to Normal.
    /// </summary>
    public void UpdateUiDefault(Type type, int width, int? minWidth, int? maxWidth, int height, int? minHeight,
        int? maxHeight, bool resizable, bool canMinimize, bool canMaxmize, bool canClose, bool showWindowHeader)
    {
        var key = GetUiKey(type);
        if (_defaultSettings.UiSettings.ContainsKey(key))
        {
            _defaultSettings.UiSettings[key].Width = width;
            _defaultSettings.UiSettings[key].MinWidth = minWidth;
            _defaultSettings.UiSettings[key].MaxWidth = maxWidth;
            _defaultSettings.UiSettings[key].Height = height;
            _defaultSettings.UiSettings[key].MinHeight = minHeight;
            _defaultSettings.UiSettings[key].MaxHeight = maxHeight;
            _defaultSettings.UiSettings[key].Resizable = resizable;
            _defaultSettings.UiSettings[key].CanMinimize = canMinimize;
            _defaultSettings.UiSettings[key].CanMaximize = canMaxmize;
            _defaultSettings.UiSettings[key].CanClose = canClose;
            _defaultSettings.UiSettings[key].WindowState = WindowState.Normal;
            _defaultSettings.UiSettings[key].ShowWindowHeader = showWindowHeader;
        }
        else
        {
            _defaultSettings.UiSettings.TryAdd(key, new UiSetting
            {
                Width = width,
                MinWidth = minWidth,
                MaxWidth = maxWidth,
                Height = height,
                MinHeight = minHeight,
                MaxHeight = maxHeight,
                Resizable = resizable,
                CanMinimize = canMinimize,
                CanMaximize = canMaxmize,
                CanClose = canClose,
                WindowState = WindowState.Normal,
                ShowWindowHeader = showWindowHeader
            });
        }
    }

    /// <summary>
    /// Returns the stored default object itself, not a copy, so changes by the caller alter the
    /// default; the 800×600 fallback is a fresh object each call.
    /// </summary>
    public UiSetting GeUiDefault(Type typeKey)
    {
        var key = GetUiKey(typeKey);
        if (_defaultSettings.UiSettings.TryGetValue(key, out var value))
        {
            return value;
        }

        return new UiSetting
        {
            X = 0, Y = 0, Width = 800, Height = 600, WindowState = WindowState.Normal
        };
    }

    /// <summary>
    /// Loads the settings on first use if Init has not run yet.
    /// </summary>
    public async Task<string> GetLastLogin()
    {
        if (_settings == null)
        {
            await Init();
        }

        return _settings?.LastLogin;
    }

    public async Task UpdateLastLogin(string login)
    {
        if (_settings == null)
        {
            await Init();
        }

        if (_settings != null)
        {
            // A null LastLogin gives null, which is not true, so the login is stored; for example,
            // "a" against "a" gives true and no file write happens.
            if (_settings.LastLogin?.Equals(login) != true)
            {
                _settings.LastLogin = login;
                await Save();
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself when the user has one; a missing user or unloaded settings
    /// gives a new empty list that is not stored.
    /// </summary>
    public List<TabSessionEntry> GetTabSessions(string username)
    {
        if (_settings?.TabSessions == null)
            return new List<TabSessionEntry>();

        if (_settings.TabSessions.TryGetValue(username, out var sessions))
            return sessions;

        return new List<TabSessionEntry>();
    }

    /// <summary>
    /// The value kept under the key on this machine; the default when none is kept (or before the
    /// settings are loaded).
    /// </summary>
    public T GetLocalData<T>(string key)
    {
        if (_settings?.LocalData == null || !_settings.LocalData.TryGetValue(key, out var json))
            return default;

        // Values are kept as JSON strings, so T must match the shape they were saved with.
        return JsonConvert.DeserializeObject<T>(json);
    }

    /// <summary>
    /// Keeps the value under the key on this machine; the file is written in the background.
    /// </summary>
    public void SetLocalData<T>(string key, T value)
    {
        // Before the settings are loaded, the value is dropped, not queued.
        if (_settings == null)
            return;

        _settings.LocalData ??= new Dictionary<string, string>();
        _settings.LocalData[key] = JsonConvert.SerializeObject(value);
        Save().Forget();
    }

    /// <summary>
    /// Stores the caller's list by reference, replacing that user's previous list, then waits for
    /// the file write.
    /// </summary>
    public async Task SaveTabSessions(string username, List<TabSessionEntry> sessions)
    {
        _settings.TabSessions ??= new Dictionary<string, List<TabSessionEntry>>();
        _settings.TabSessions[username] = sessions;
        await Save();
    }

    /// <summary>
    /// Replaces both sets, so defaults registered earlier through UpdateUiDefault are lost on a
    /// second Init.
    /// </summary>
    public async Task Init()
    {
        _settings = new AppSettings();
        _defaultSettings = new AppSettings();
        _isolatedStorage = IsolatedStorageFile.GetUserStoreForAssembly();
        await Load();
    }

    private async Task Load()
    {
        await DeserializeSettings();
    }

    private async Task Save()
    {
        await SerializeSettings();
    }

    private string GetUiKey(Type type)
    {
        return type.FullName;
    }

    /// <summary>
    /// A user setting is returned by reference, while a default is cloned so that edits to the
    /// result leave the default unchanged.
    /// </summary>
    private UiSetting GetUi(Type typeKey)
    {
        var key = GetUiKey(typeKey);
        if (_settings.UiSettings.TryGetValue(key, out var value))
        {
            return value;
        }

        if (_defaultSettings.UiSettings.ContainsKey(key))
        {
            return _defaultSettings.UiSettings[key].Clone();
        }

        return new UiSetting
        {
            X = 0, Y = 0, Width = 800, Height = 600, WindowState = WindowState.Normal
        };
    }

    private async Task SetUi(UiSetting value, Type typeKey)
    {
        var key = GetUiKey(typeKey);
        _settings.UiSettings[key] = value;
        await Save();
    }

    /// <summary>
    /// Serializes _settings only; failures are logged and not rethrown, so callers awaiting Save
    /// never see an error.
    /// </summary>
    private async Task SerializeSettings()
    {
        await _lock.WaitAsync();
        try
        {
            var settingsJsonText = JsonConvert.SerializeObject(_settings);
            // Open a new file (or replace the file if it exists):
            await using (var isoStream = new IsolatedStorageFileStream(FileName, FileMode.Create, _isolatedStorage))
            {
                await using var writer = new StreamWriter(isoStream);
                await writer.WriteAsync(settingsJsonText);
            }
        }
        catch (Exception e)
        {
            _loggerFactory.Logger.Error(e.Message);
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>
    /// OpenOrCreate makes an empty file on first run. Empty text deserializes to null and becomes a
    /// new AppSettings, and unreadable JSON lands in the catch with the same result, without
    /// logging.
    /// </summary>
    private async Task DeserializeSettings()
    {
        await _lock.WaitAsync();
        try
        {
            await using (var isoStream
                         = new IsolatedStorageFileStream(FileName, FileMode.OpenOrCreate, _isolatedStorage))
            {
                using (var reader = new StreamReader(isoStream))
                {
                    {
                        var settingsJsonText = await reader.ReadToEndAsync();
                        _settings = JsonConvert.DeserializeObject<AppSettings>(settingsJsonText) ?? new AppSettings();
                    }
                }
            }
        }
        catch (Exception)
        {
            _settings = new AppSettings();
        }
        finally
        {
            _lock.Release();
        }
    }
}

/*
 * Keeps the current user's preferences in memory and writes them as JSON to a file named
 * user_settings in the user's isolated storage for this assembly. The constructor loads the file
 * once. After that, each property setter compares the new value, updates the in-memory config,
 * raises PropertyChanged and rewrites the whole file, so every change is saved at once and setting
 * an equal value does neither. File reads and writes go through one reader-writer lock. The nested
 * UserSettingConfig, not the public class of the same name, is the stored shape.
 */
using Newtonsoft.Json;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace OMS.Utils.Settings
{
    public class UserSettings : INotifyPropertyChanged
    {
        #region Private members

        /// <summary>
        /// Set in Init before Load, because every file access opens its stream through it.
        /// </summary>
        private IsolatedStorageFile _isolatedStorage;
        /// <summary>
        /// Private and nested, so this is the type _settings holds here; its public properties are
        /// exactly what is written to the file.
        /// </summary>
        [Serializable]
        private class UserSettingConfig
        {
            public bool ViewAll { get; set; }
            public ThemeColorMode ThemeColorMode { get; set; }
            public bool ExtendedShippingForECommerce { get; set; }
            public List<int> PoRequestSourceTypes { get; set; }
            public List<int> PoRequestRequestTypes { get; set; }
            public string OfferSheetExportDirectory { get; set; }
            public bool PassCodeIsSet { get; set; }
            /// <summary>
            /// Keys are matched case-sensitively, as with Dictionary's default comparer after
            /// deserialization.
            /// </summary>
            public Dictionary<string, string> UserDefaults { get; set; }
            public bool UsePromisedDateForPurchaseOrder { get; set; }
        }

        /// <summary>
        /// Never null after Init, because Load replaces a missing or unreadable file with defaults.
        /// </summary>
        private UserSettingConfig _settings;

        private readonly IAppConfig _appConfig;
        private readonly LoggerFactory _loggerFactory;

        private const string FileName = "user_settings";
        private readonly ReaderWriterLockSlim _cacheLock = new ReaderWriterLockSlim();

        #endregion Private members

        #region Properties

        /// <summary>
        /// The setters in this region share one pattern: an equal value returns early with no event
        /// and no write. Otherwise the event fires before Save, so handlers see the new value even
        /// if the write then fails.
        /// </summary>
        public bool ViewAll
        {
            get => _settings.ViewAll;
            set
            {
                if (_settings.ViewAll == value) return;
                _settings.ViewAll = value;
                OnPropertyChanged();
                Save();
            }
        }

        /// <summary>
        /// Purchase orders made from requests take the requests' promised date as their delivery
        /// date instead of the request date.
        /// </summary>
        public bool UsePromisedDateForPurchaseOrder
        {
            get => _settings.UsePromisedDateForPurchaseOrder;
            set
            {
                if (_settings.UsePromisedDateForPurchaseOrder == value) return;
                _settings.UsePromisedDateForPurchaseOrder = value;
                OnPropertyChanged();
                Save();
            }
        }

        public bool ExtendedShippingForECommerce
        {
            get => _settings.ExtendedShippingForECommerce;
            set
            {
                if (_settings.ExtendedShippingForECommerce == value) return;
                _settings.ExtendedShippingForECommerce = value;
                OnPropertyChanged();
                Save();
            }
        }

        public ThemeColorMode ThemeColorMode
        {
            get => _settings.ThemeColorMode;
            set
            {
                if (_settings.ThemeColorMode == value) return;
                _settings.ThemeColorMode = value;
                OnPropertyChanged();
                Save();
            }
        }

        public IList<int> PoRequestSourceTypes
        {
            get => _settings.PoRequestSourceTypes;
            set
            {
                // Null and an empty list count as equal, so switching between them neither fires
                // the event nor saves. SequenceEqual respects order, so [1,2] and [2,1] differ.
                // The new value is stored as a copy, so later changes to the caller's list are not
                // picked up.
                if ((_settings.PoRequestSourceTypes ?? new List<int>()).SequenceEqual(value ?? new List<int>())) return;
                _settings.PoRequestSourceTypes = value?.ToList();
                OnPropertyChanged();
                Save();
            }
        }

        public IList<int> PoRequestRequestTypes
        {
            get => _settings.PoRequestRequestTypes;
            set
            {
                if ((_settings.PoRequestRequestTypes ?? new List<int>()).SequenceEqual(value ?? new List<int>())) return;
                _settings.PoRequestRequestTypes = value?.ToList();
                OnPropertyChanged();
                Save();
            }
        }

        public string OfferSheetExportDirectory
        {
            get => _settings.OfferSheetExportDirectory;
            set
            {
                if (_settings.OfferSheetExportDirectory == value) return;
                _settings.OfferSheetExportDirectory = value;
                OnPropertyChanged();
                Save();
            }
        }

        public bool PassCodeIsSet
        {
            get => _settings.PassCodeIsSet;
            set
            {
                if (_settings.PassCodeIsSet == value) return;
                _settings.PassCodeIsSet = value;
                OnPropertyChanged();
                Save();
            }
        }

        /// <summary>
        /// The user's default value stored under the key, or null when none is stored.
        /// </summary>
        public string GetUserDefault(string key)
        {
            // When the map is missing, every key gives null.
            return _settings.UserDefaults != null && _settings.UserDefaults.TryGetValue(key, out var value) ? value : null;
        }

        #endregion Properties

        /// <summary>
        /// Loading happens here, so the settings can be read as soon as the object exists.
        /// </summary>
        public UserSettings(IAppConfig appConfig, LoggerFactory loggerFactory)
        {
            _appConfig = appConfig;
            _loggerFactory = loggerFactory;
            Init();
        }

        private void Init()
        {
            _isolatedStorage = IsolatedStorageFile.GetUserStoreForAssembly();
            // Makes sure a folder named by the app config exists under the user's roaming
            // application data.
            string filename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), _appConfig.DataFolderName);

            // Defaults that apply before Load, which replaces them with whatever it reads.
            _settings = new UserSettingConfig();
            if (!Directory.Exists(filename))
            {
                Directory.CreateDirectory(filename);
            }

            Load();
        }

        private void Load()
        {
            _cacheLock.EnterReadLock();
            try
            {
            // OpenOrCreate makes an empty file on first run; reading it gives an empty string,
            // which deserializes to null and so falls through to the defaults below.
            using (var stream = new IsolatedStorageFileStream(FileName, FileMode.OpenOrCreate, _isolatedStorage))
            {
                using (var reader = new StreamReader(stream))
                {
                    var json = reader.ReadToEnd();
                    try
                    {
                        _settings = JsonConvert.DeserializeObject<UserSettingConfig>(json);
                    }
                    catch (JsonException ex)
                    {
                        // Invalid JSON is logged and replaced by the defaults rather than thrown.
                        _loggerFactory.Logger.Error(ex.Message);
                        _settings = null;
                    }
                }
            }
            if (_settings == null)
            {
                // The default set turns ViewAll on; every other setting takes its type's default.
                _settings = new UserSettingConfig { ViewAll = true };
            }
            }
            finally
            {
                _cacheLock.ExitReadLock();
            }
        }

        private void Save()
        {
            _cacheLock.EnterWriteLock();
            try
            {
            // FileMode.Create truncates the existing file, so the whole config is rewritten on
            // each change.
            using (var stream = new IsolatedStorageFileStream(FileName, FileMode.Create, _isolatedStorage))
            {
                try
                {
                    var json = JsonConvert.SerializeObject(_settings);
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.Write(json);
                    }
                }
                catch (Exception ex)
                {
                    // Serialization and write errors are logged and swallowed, so the calling
                    // setter carries on and the in-memory value keeps the change.
                    _loggerFactory.Logger.Error(ex.Message);
                }
            }
            }
            finally
            {
                _cacheLock.ExitWriteLock();
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter raises the event
        /// for itself.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        #endregion
    }
}

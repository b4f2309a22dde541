/*
 * Keeps the WPF application's brush resources in line with the theme colour mode held in
 * UserSettings. When that mode is None and a user is signed in, UpdateThemeInternal fills it from
 * the user's stored record or, failing that, from the company settings. ApplyTheme swaps the
 * ResourceDictionary in slot 0 of Application.Current.Resources.MergedDictionaries for the XAML
 * file that matches the mode. A static PreviousColorMode, shared by every instance, records the
 * last mode handled so that a repeated call with an unchanged mode does nothing. UpdateTheme runs
 * the refresh and then the apply, in that order.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums.Settings;
using OMS.Utils.Settings;

namespace OMS.Core.Managers.Theme
{
    public class ThemeManager
    {
        private readonly UserSettings _userSettings;
        private readonly SecurityManager _securityManager;
        private readonly CompanySettingsProvider _settingsProvider;
        private readonly UserService _userService;
        /// <summary>
        /// Guards writes to the static PreviousColorMode; being static, it is shared by all
        /// instances.
        /// </summary>
        private static object _lockObj = new object();
        /// <summary>
        /// Last mode ApplyTheme handled, compared with the requested mode to skip reloading the
        /// same dictionary; shared across every ThemeManager instance.
        /// </summary>
        private static ThemeColorMode _previousColorMode;

        public ThemeManager(UserSettings userSettings,
                            SecurityManager securityManager,
                            CompanySettingsProvider settingsProvider,
                            UserService userService)
        {
            _userSettings = userSettings;
            _securityManager = securityManager;
            _settingsProvider = settingsProvider;
            _userService = userService;
            // Each construction resets the shared last-applied mode to the enum's default value,
            // so the next ApplyTheme reloads the dictionary unless the requested mode equals that
            // default.
            _previousColorMode = default(ThemeColorMode);
        }

        /// <summary>
        /// Static, so any ThemeManager instance sees the mode recorded by another one.
        /// </summary>
        public static ThemeColorMode PreviousColorMode
        {
            get { return _previousColorMode; }
            set
            {
                lock (_lockObj)
                {
                    _previousColorMode = value;
                }
            }
        }

        public async Task ApplyTheme()
        {
            // With no stored mode and a signed-in user, this call only loads the mode into
            // UserSettings and returns without touching resources; UpdateTheme follows its own
            // refresh with a separate ApplyTheme call that does the swap.
            if (_userSettings.ThemeColorMode == ThemeColorMode.None && _securityManager.CurrentUser is not null)
            {
                await UpdateThemeInternal();

                return;
            }

            var mode = _userSettings.ThemeColorMode;

            // Reached with None only when no user is signed in, and DarkGraphite is used in that
            // case.
            if (mode == ThemeColorMode.None)
            {
                mode = ThemeColorMode.DarkGraphite;
            }

            // Example: last handled DarkGraphite, requested ClassicBlue, so BlueThemeBrushes.xaml
            // is loaded and ClassicBlue is recorded; a second call with ClassicBlue skips this
            // whole block.
            if (PreviousColorMode != mode)
            {
                // Every branch replaces, rather than adds to, the first merged dictionary, so the
                // theme brushes must sit at index 0 and that slot must already exist; the other
                // merged dictionaries keep their positions. A mode with no case leaves the
                // resources unchanged.
                switch (mode)
                {
                    case ThemeColorMode.ClassicBlue:
                        {
                            var uriForDictionary = new Uri("Styles/Themes/BlueThemeBrushes.xaml", UriKind.Relative);
                            // Setting Source loads the XAML at once, so a missing or malformed
                            // file throws here, before the current dictionary is removed.
                            var resourceDictionary = new ResourceDictionary() { Source = uriForDictionary };

                            Application.Current.Resources.MergedDictionaries.RemoveAt(0);
                            Application.Current.Resources.MergedDictionaries.Insert(0, resourceDictionary);
                            break;
                        }
                    case ThemeColorMode.DarkGraphite:
                        {
                            var uriForDictionary = new Uri("Styles/Themes/DarkThemeBrushes.xaml", UriKind.Relative);
                            var resourceDictionary = new ResourceDictionary() { Source = uriForDictionary };

                            Application.Current.Resources.MergedDictionaries.RemoveAt(0);
                            Application.Current.Resources.MergedDictionaries.Insert(0, resourceDictionary);
                            break;
                        }
                    case ThemeColorMode.LightGraphite:
                        {
                            var uriForDictionary = new Uri("Styles/Themes/LightGraphiteThemeBrushes.xaml", UriKind.Relative);
                            var resourceDictionary = new ResourceDictionary() { Source = uriForDictionary };

                            Application.Current.Resources.MergedDictionaries.RemoveAt(0);
                            Application.Current.Resources.MergedDictionaries.Insert(0, resourceDictionary);
                            break;
                        }
                    case ThemeColorMode.Magenta:
                        {
                            var uriForDictionary = new Uri("Styles/Themes/MagentaThemeBrushes.xaml", UriKind.Relative);
                            var resourceDictionary = new ResourceDictionary() { Source = uriForDictionary };

                            Application.Current.Resources.MergedDictionaries.RemoveAt(0);
                            Application.Current.Resources.MergedDictionaries.Insert(0, resourceDictionary);
                            break;
                        }
                    case ThemeColorMode.CyanBlue:
                        {
                            var uriForDictionary = new Uri("Styles/Themes/CyanBlueThemeBrushes.xaml", UriKind.Relative);
                            var resourceDictionary = new ResourceDictionary() { Source = uriForDictionary };

                            Application.Current.Resources.MergedDictionaries.RemoveAt(0);
                            Application.Current.Resources.MergedDictionaries.Insert(0, resourceDictionary);
                            break;
                        }
                    case ThemeColorMode.LightPurple:
                        {
                            var uriForDictionary = new Uri("Styles/Themes/LightPurpleThemeBrushes.xaml", UriKind.Relative);
                            var resourceDictionary = new ResourceDictionary() { Source = uriForDictionary };

                            Application.Current.Resources.MergedDictionaries.RemoveAt(0);
                            Application.Current.Resources.MergedDictionaries.Insert(0, resourceDictionary);
                            break;
                        }
                    case ThemeColorMode.DarkPurple:
                        {
                            var uriForDictionary = new Uri("Styles/Themes/DarkPurpleThemeBrushes.xaml", UriKind.Relative);
                            var resourceDictionary = new ResourceDictionary() { Source = uriForDictionary };

                            Application.Current.Resources.MergedDictionaries.RemoveAt(0);
                            Application.Current.Resources.MergedDictionaries.Insert(0, resourceDictionary);
                            break;
                        }
                    case ThemeColorMode.LightOrchid:
                        {
                            var uriForDictionary = new Uri("Styles/Themes/LightOrchidThemeBrushes.xaml", UriKind.Relative);
                            var resourceDictionary = new ResourceDictionary() { Source = uriForDictionary };

                            Application.Current.Resources.MergedDictionaries.RemoveAt(0);
                            Application.Current.Resources.MergedDictionaries.Insert(0, resourceDictionary);
                            break;
                        }
                    case ThemeColorMode.DarkOrchid:
                        {
                            var uriForDictionary = new Uri("Styles/Themes/DarkOrchidThemeBrushes.xaml", UriKind.Relative);
                            var resourceDictionary = new ResourceDictionary() { Source = uriForDictionary };

                            Application.Current.Resources.MergedDictionaries.RemoveAt(0);
                            Application.Current.Resources.MergedDictionaries.Insert(0, resourceDictionary);
                            break;
                        }
                    case ThemeColorMode.Mint:
                        {
                            var uriForDictionary = new Uri("Styles/Themes/MintThemeBrushes.xaml", UriKind.Relative);
                            var resourceDictionary = new ResourceDictionary() { Source = uriForDictionary };

                            Application.Current.Resources.MergedDictionaries.RemoveAt(0);
                            Application.Current.Resources.MergedDictionaries.Insert(0, resourceDictionary);
                            break;
                        }
                }

                // Recorded even when the mode matched no case, so an unlisted mode is not retried
                // on later calls until the mode changes.
                PreviousColorMode = mode;
            }
        }

        /// <summary>
        /// Refreshes the mode from the server first, so ApplyTheme works from the stored value
        /// rather than the cached one.
        /// </summary>
        public async Task UpdateTheme()
        {
            await UpdateThemeInternal();

            await ApplyTheme();
        }

        /// <summary>
        /// Needs a signed-in user, because CurrentUser.Id is read without a null check. It writes
        /// UserSettings.ThemeColorMode but does not apply it to the resources.
        /// </summary>
        public async Task UpdateThemeInternal()
        {
            var userModel = await _userService.Get(_securityManager.CurrentUser.Id);

            // No user record leaves the cached mode as it was.
            if(userModel is null)
            {
                return;
            }

            // The user's own mode takes precedence; None falls back to the company-wide current
            // mode, which may itself be None.
            if (userModel.ThemeColorMode != ThemeColorMode.None)
            {
                _userSettings.ThemeColorMode = userModel.ThemeColorMode;
            }
            else
            {
                var settings = await _settingsProvider.Get();

                _userSettings.ThemeColorMode = settings.CurrentThemeColorMode;
            }
        }
    }
}

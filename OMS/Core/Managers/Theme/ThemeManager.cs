/*
 * Chooses and applies the application-wide DevExpress theme. ApplyTheme starts from the configured
 * theme name and asks the measurement-sheet service for a theme, passing the cached license data.
 * It registers and adopts that theme only when the call succeeds with a result whose name differs
 * from the configured one. When the chosen name is blank, it falls back to Office2007Black.
 */
using DevExpress.Xpf.Core;
using OMS.Core.Base;
using OMS.Domain.Entities;
using OMS.Domain.Enums;
using OMS.Managers;
using OMS.Shared.Common.Helpers;
using System;
using System.Threading.Tasks;

namespace OMS.Core.Managers.Theme
{
    public class ThemeManager : IThemeManager
    {
        private readonly IAppConfig _appConfig;
        private readonly IServiceManager<IMeasurementSheetService> _measurementSheetService;
        private readonly LicenseFormatterAndValidator _licenseValidator;
        
        /// <summary>
        /// Holds the theme name chosen by the last call to ApplyTheme.
        /// </summary>
        public string CachedThemeName { get; set; }

        public ThemeManager(IAppConfig appConfig, IServiceManager<IMeasurementSheetService> measurementSheetService, LicenseFormatterAndValidator licenseValidator)
        {
            _appConfig = appConfig;
            _measurementSheetService = measurementSheetService;
            _licenseValidator = licenseValidator;
        }

        public async Task ApplyTheme()
        {
            CachedThemeName = _appConfig.Theme;
            var theme = await _measurementSheetService.Service.GetMeasurementSheetTheme(_licenseValidator.GetCachedLicenseData());
            // For example, if the configured theme is "Blue" and the service returns "Blue",
            // nothing is registered and the configured name is used unchanged.
            if (theme.Status == Status.Ok && theme.Result != null && theme.Result.Name != _appConfig.Theme)
            {
                DevExpress.Xpf.Core.Theme.RegisterTheme(theme.Result?.Name,
                    theme.Result?.Uri,
                    new Uri(theme.Result?.Uri, UriKind.Relative),
                    new Uri(theme.Result?.CommonUri, UriKind.Relative));
                CachedThemeName = theme.Result?.Name;
            }
            // A blank or whitespace name, such as an empty configured theme with no usable service
            // result, falls back to Office2007Black.
            ApplicationThemeHelper.ApplicationThemeName = string.IsNullOrWhiteSpace(CachedThemeName) ? "Office2007Black" : CachedThemeName;
        }
    }
}

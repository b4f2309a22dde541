/*
 * Reads the application's appSettings through ConfigurationManager and serves them as typed values
 * to three config interfaces at once. Every property but BaseUrl reads its setting on each access,
 * and BaseUrl is cached. Numeric settings and AutoLogin use Parse and throw when the key is
 * missing or malformed. The TryParse-based flags and ClientTier fall back to defaults instead.
 * GetFileUrl and GetImageUrl build links on top of BaseUrl.
 */
using System;
using System.Configuration;
using System.Linq;
using DevExpress.Xpf.Core;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Managers.Address.Models.Interfaces;
using OMS.Shared.Common.Managers.Barcode.Models.Interfaces;
using OMS.Domain.Enums;
using OMS.Utils;

namespace OMS.Helpers
{
    public class AppConfig : IAppConfig, IPlaceApiConfig, IBarcodeLookupApiConfig
    {
        public string BaseUrl
        {
            get
            {
                // The value is kept only once a non-empty one has been read; while the setting is
                // missing or empty, each access reads configuration again.
                if (string.IsNullOrEmpty(_baseUrl))
                {
                    _baseUrl = ConfigurationManager.AppSettings["BaseUrl"];
                }
                return _baseUrl;
            }
        }

        public string ThermalPrinterName => ConfigurationManager.AppSettings["ThermalPrinterName"];

        /// <summary>
        /// Example: "3" gives 3, while a value outside the short range such as "40000" makes
        /// short.Parse throw an OverflowException.
        /// </summary>
        public short ThermalPrintSpeed => short.Parse(ConfigurationManager.AppSettings["ThermalPrintSpeed"]);

        public string OposPrinter => ConfigurationManager.AppSettings["OposPrinter"];

        public string ApiKey => ConfigurationManager.AppSettings["ApiKey"];

        public string PlaceApiKey => ConfigurationManager.AppSettings["PlaceApiKey"];

        public string BarcodeLookupApiKey => ConfigurationManager.AppSettings["BarcodeLookupApiKey"];

        public string BaseWebPortalUrl => ConfigurationManager.AppSettings["BaseWebPortalUrl"];

        /// <summary>
        /// The "InternalMeadowApiUrl" setting; the server's address when the setting is missing.
        /// </summary>
        public string InternalMeadowApiUrl
        {
            get
            {
                var url = ConfigurationManager.AppSettings["InternalMeadowApiUrl"];
                return string.IsNullOrWhiteSpace(url) ? BaseUrl : url;
            }
        }

        /// <summary>
        /// The three interval settings are parsed with the current culture's number format, so
        /// "1.5" and "1,5" read differently depending on the machine culture.
        /// </summary>
        public double UserTaskPoolInterval => double.Parse(ConfigurationManager.AppSettings["UserTaskPoolInterval"]);

        public double CheckVersionInterval => double.Parse(ConfigurationManager.AppSettings["CheckVersionInterval"]);

        public double CheckOpenTransferOrdersInterval =>
            double.Parse(ConfigurationManager.AppSettings["CheckOpenTransferOrdersInterval"]);

        public int PosPrinterCharacterSet => int.Parse(ConfigurationManager.AppSettings["PosPrinterCharacterSet"]);

        /// <summary>
        /// Unlike the flags below, AutoLogin must be present and read as "true" or "false" in any
        /// case, or bool.Parse throws.
        /// </summary>
        public bool AutoLogin => bool.Parse(ConfigurationManager.AppSettings["AutoLogin"]);

        /// <summary>
        /// Both flags are off when the configuration does not set them.
        /// </summary>
        public bool IgnoreClientSetting => bool.TryParse(ConfigurationManager.AppSettings["IgnoreClientSetting"], out var value) && value;

        public bool DoNotSaveSetupSetting => bool.TryParse(ConfigurationManager.AppSettings["DoNotSaveSetupSetting"], out var value) && value;

        /// <summary>
        /// UseOMSCloudServices follows the same rule: only a value that bool.TryParse reads as
        /// true, such as "True", turns it on; "1" or "yes" leave it off.
        /// </summary>
        public bool UseOMSCloudServices => bool.TryParse(ConfigurationManager.AppSettings["UseOMSCloudServices"], out var value) && value;

        public string AppName => ConfigurationManager.AppSettings["AppName"];

        public string DataFolderName
        {
            get
            {
                string folder = ConfigurationManager.AppSettings["DataFolderName"];

                // A blank DataFolderName falls back to AppName, which is null when that setting is
                // missing too.
                return string.IsNullOrWhiteSpace(folder) ? AppName : folder;
            }
        }

        public ApplicationMode AppMode
        {
            get
            {
                ApplicationMode result = ApplicationMode.Default;

                // The key lookup here is case-sensitive, so "appmode" is ignored. Enum.Parse runs
                // without ignoreCase, so the value must match an ApplicationMode name exactly or
                // be a number, and an unknown name throws.
                if (ConfigurationManager.AppSettings.AllKeys.Any(x => x.Equals("AppMode")))
                {
                    result = (ApplicationMode)Enum.Parse(typeof(ApplicationMode),
                        ConfigurationManager.AppSettings["AppMode"]);
                }

                return result;
            }
        }

        /// <summary>
        /// A missing or unknown ClientTier setting means Standard.
        /// </summary>
        public ClientTier ClientTier =>
            Enum.TryParse(ConfigurationManager.AppSettings["ClientTier"], true, out ClientTier tier) ? tier : ClientTier.Standard;

        /// <summary>
        /// A missing or malformed EvmeTo setting means false.
        /// </summary>
        public bool EvmeTo => bool.TryParse(ConfigurationManager.AppSettings["EvmeTo"], out bool evmeTo) && evmeTo;

        public string GetFileUrl(long? itemImageId)
        {
            // A null itemImageId leaves fileId empty in the query, because interpolating a null
            // long? yields an empty string. Url.Combine joins BaseUrl and the path with a single
            // slash.
            return Flurl.Url.Combine(BaseUrl, $"StreamStorage/LoadFileActionResult?fileId={itemImageId}");
        }

        /// <summary>
        /// The shared helper builds the image link; this class supplies only the base address.
        /// </summary>
        public string GetImageUrl(long itemImageId, OMS.Shared.Common.Enums.Files.ImageSize imageSize) =>
            OMS.Shared.Common.Helpers.ImageHelperSimple.GetImageUrl(BaseUrl, itemImageId, imageSize);

        /// <summary>
        /// Cache for BaseUrl; it starts empty, so the first access reads configuration.
        /// </summary>
        private string _baseUrl = string.Empty;
    }
}

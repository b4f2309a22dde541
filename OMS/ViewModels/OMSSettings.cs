using OMS.Core.Providers;
using OMS.Models.Shared.Base;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels
{
    /// <summary>
    /// Company settings the production screens read synchronously, from the company settings
    /// already loaded (null before they are).
    /// </summary>
    public class OMSSettings
    {
        public static OMSSettings Instance { get; } = new();

        /// <summary>
        /// The department knives are produced in, when the company set one.
        /// </summary>
        public NameDto KnivesProductionDepartment =>
            DependencyLocatorBase.Resolve<CompanySettingsProvider>().GetCached()?.KnivesProductionDepartment;
    }
}

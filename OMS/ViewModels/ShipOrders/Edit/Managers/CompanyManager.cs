using System.Threading.Tasks;
using OMS.Core.Providers;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.ShipOrders.Edit.Managers
{
    /// <summary>
    /// What the editors need to know about the company an order belongs to.
    /// </summary>
    public static class CompanyManager
    {
        /// <summary>
        /// True when the company is the signed-in company and ships other companies' orders
        /// through itself (a gateway company).
        /// </summary>
        public static async Task<bool> IsGatewayCompany(long companyId)
        {
            var settings = await DependencyLocatorBase.Resolve<CompanySettingsProvider>().Get();
            return settings != null && settings.Id == companyId && settings.IsGatewayCompany;
        }
    }
}

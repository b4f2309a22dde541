/*
 * Merchant settings view models take ParentInfo, load their data asynchronously and release
 * themselves through Destroy.
 */
using OMS.Models.Shared.Payment.Merchant.Settings;
using System.Threading.Tasks;

namespace OMS.ViewModels.MerchantSettings.Base
{
    public interface IMerchantSettingsViewModel
    {
        MerchantSettingModel ParentInfo { get; set; }

        Task LoadData();
        void Destroy();
    }
}

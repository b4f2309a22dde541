/*
 * Merchant settings view model contract: the parent settings model, an asynchronous data load and
 * a teardown call.
 */
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Shared.Common.Enums.Payment;
using System.Threading.Tasks;

namespace OMS.ViewModels.MerchantSettings.Base;

public interface IMerchantSettingsViewModel
{
    #region Propeties

    MerchantSettingModel ParentInfo { get; set; }

    #endregion

    #region Methods

    Task LoadData();

    void Destroy();

    #endregion
}

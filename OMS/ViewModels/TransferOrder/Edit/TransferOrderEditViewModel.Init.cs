using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Providers;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.TransferOrder.Edit;

/// <summary>
/// The view parameters a transfer order editor is opened with.
/// </summary>
public static class WindowParameters
{
    public const string InputParameter = "InputParameter";
    public const string TransferType = "TransferType";
    public const string IsPrintContentTransfer = "IsPrintContentTransfer";
}

/// <summary>
/// The kind of markers an order is converted to.
/// </summary>
public enum OrderMarkerGroupType
{
    SaleOrder = 0,
}

/// <summary>
/// A company setting as the editor applies it: its current value, read from the cached company
/// settings (false until they are loaded).
/// </summary>
public class CompanySettingPolicy
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly Func<CompanySettingsDto, bool> _read;

    public CompanySettingPolicy(CompanySettingsProvider companySettingsProvider, Func<CompanySettingsDto, bool> read)
    {
        _companySettingsProvider = companySettingsProvider;
        _read = read;
    }

    public bool CurrentValue
    {
        get
        {
            var settings = _companySettingsProvider.GetCached();
            return settings != null && _read(settings);
        }
    }
}

/// <summary>
/// The start of the transfer order editor: the company settings it applies, the area column, the
/// header, and what the opener asked for.
/// </summary>
public partial class TransferOrderEditViewModel
{
    #region Company settings

    private CompanySettingPolicy _doNotRecalculateQtyAfterUnitPerCaseUpdatedPolicyValueValidationRuleHandler =>
        new(_companySettingsProvider, s => s.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

    private CompanySettingPolicy _automaticallyRoundUpQtyPolicyValueValidationRuleHandler =>
        new(_companySettingsProvider, s => s.AutomaticallyRoundUpQty);

    private CompanySettingPolicy _useNumberOfCasesPolicyValueValidationRuleHandler =>
        new(_companySettingsProvider, s => s.VendorUseCartons || s.CustomerUseCases);

    private CompanySettingPolicy _usePalletsPolicyValueValidationRuleHandler =>
        new(_companySettingsProvider, s => s.VendorUsePallets || s.CustomerUsePallets);

    /// <summary>
    /// True when the opener handed in a value under the property's name, which then wins over the
    /// company setting.
    /// </summary>
    private bool CheckHasValue(string propertyName)
    {
        return ViewParams.ContainsKey(propertyName) && ViewParams[propertyName] != null;
    }

    #endregion

    #region Header

    /// <summary>
    /// The order's header.
    /// </summary>
    public TransferOrderModel HeaderModel => Model;

    #endregion

    #region Lines

    /// <summary>
    /// The kind of area the lines are kept in: when the company has an area dictionary, its name heads
    /// the area column, which is shown.
    /// </summary>
    private async Task GetAndSetItemTypes()
    {
        var dictionary = await _dynamicDictionaryService.Get(DynamicDictionaryType.Area);

        if (dictionary?.Items?.Count > 0)
        {
            ShowArea = true;
            AreaDictionaryName = dictionary.Name;
        }
    }

    /// <summary>
    /// The lines take the dynamic dictionary values of their items that they do not hold yet.
    /// </summary>
    private Task SetItemCustomAttributes()
    {
        foreach (var line in OrderItems.Where(x => !x.IsEmptyItem && x.Model.Item?.DynamicDictionaryProperties != null))
        {
            foreach (var property in line.Model.Item.DynamicDictionaryProperties)
            {
                if (line.Model.DynamicDictionaryProperties.All(x => x.DynamicDictionaryPropertyId != property.DynamicDictionaryPropertyId))
                {
                    line.Model.DynamicDictionaryProperties.Add(property);
                }
            }
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Clears the line filter and the line selection.
    /// </summary>
    private void Clear()
    {
        ItemSearch = null;
        SelectedAll = false;
    }

    #endregion

    #region Opening steps

    /// <summary>
    /// Saves the order as a draft and makes its lines into markers: for sale order markers the marker
    /// wizard opens on them.
    /// </summary>
    private async Task<bool> SaveAndConvertToMarkers(BaseChildControl window, OrderMarkerGroupType groupType)
    {
        if (!await SaveAsDraft(window, true))
        {
            return false;
        }

        if (groupType == OrderMarkerGroupType.SaleOrder && CanShowItemMarkerWizard())
        {
            ShowItemMarkerWizard();
        }

        return true;
    }

    /// <summary>
    /// Receives the order's pallets at the destination warehouse, then loads the order again.
    /// </summary>
    private async Task ReceiveByPallets()
    {
        ViewParams["Warehouse"] = WarehouseTo?.Id;
        _navigationExplorer.ShowReceiveByPalletDialog();

        await _transferOrderInitManager.Init(this);
    }

    #endregion
}

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Settings.FormBuilder;

namespace OMS.Helpers;

/// <summary>
/// Reads one form's settings out of the form builder settings the manager holds. The retail
/// (return) order form is described by the Customer Credit section, with the case columns taken
/// from the Item section.
/// </summary>
public static class FormBuilderSettingsExtensions
{
    /// <summary>
    /// Settings of the given form. The form builder settings are company-wide, so the entity id
    /// does not change them; it names the document the settings are read for.
    /// </summary>
    public static Task<FormBuilderDocumentSettings> GetSettings(this IFormBuilderSettingsManager manager, FormBuilderType formType, long entityId)
    {
        var settings = new FormBuilderDocumentSettings
        {
            ReturnOrderSettings = ReadReturnOrderSettings(manager)
        };

        return Task.FromResult(settings);
    }

    /// <summary>
    /// Components of the form that are switched on. A component with a form builder field is on
    /// when that field is shown; a component without one (three decimal places) is on when the
    /// caller lists it among its defaults. The retail order type has no component settings of its
    /// own beyond its form's.
    /// </summary>
    public static Task<IReadOnlyCollection<FormBuilderFlags.Component>> GetComponentSettings(this IFormBuilderSettingsManager manager,
        FormBuilderType formType, OrderType orderType, FormBuilderFlags.Component defaultComponents)
    {
        var settings = ReadReturnOrderSettings(manager);
        var tax = manager?.FormBuilderSettingsViewModel?.CustomerCredit?.Tax;

        var result = new List<FormBuilderFlags.Component>();
        if (defaultComponents.HasFlag(FormBuilderFlags.Component.ShowThreeDecimalPlaces))
            result.Add(FormBuilderFlags.Component.ShowThreeDecimalPlaces);
        if (tax?.DisplayOnUi == true)
            result.Add(FormBuilderFlags.Component.ShowTax);
        if (settings.UnitPerCase.IsVisible)
            result.Add(FormBuilderFlags.Component.ShowUnitPerCaseColumn);
        if (settings.NumberOfCases.IsVisible)
            result.Add(FormBuilderFlags.Component.ShowNumOfCasesColumn);
        if (settings.Discount.IsVisible)
            result.Add(FormBuilderFlags.Component.ShowItemDiscount);
        if (settings.RestockingFee.IsVisible)
            result.Add(FormBuilderFlags.Component.ShowRestockingFee);

        return Task.FromResult<IReadOnlyCollection<FormBuilderFlags.Component>>(result);
    }

    private static ReturnOrderFormBuilderSettings ReadReturnOrderSettings(IFormBuilderSettingsManager manager)
    {
        var root = manager?.FormBuilderSettingsViewModel;
        var credit = root?.CustomerCredit;

        return new ReturnOrderFormBuilderSettings
        {
            WarehouseArea = ToFieldSetting(credit?.Area),
            UnitPerCase = ToLineItemsFieldSetting(root?.Item?.UnitsPerCase),
            NumberOfCases = ToLineItemsFieldSetting(root?.Item?.NumOfCases),
            Discount = ToFieldSetting(credit?.Discount),
            RestockingFee = ToFieldSetting(credit?.RestockingFee),
        };
    }

    private static FormBuilderFieldSetting ToFieldSetting(IFormBuilderSettingsItemViewModel field) => new()
    {
        IsAvailable = field != null,
        IsVisible = field?.DisplayOnUi == true,
        DictionaryName = field?.DisplayName,
    };

    /// <summary>
    /// Case columns are shown when the item field is displayed on line items, as on the order
    /// screens.
    /// </summary>
    private static FormBuilderFieldSetting ToLineItemsFieldSetting(IFormBuilderSettingsItemViewModel field) => new()
    {
        IsAvailable = field != null,
        IsVisible = field?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.LineItems) == true,
        DictionaryName = field?.DisplayName,
    };
}

/// <summary>
/// Works out which optional fields of an order form are available.
/// </summary>
public static class FormBuilderSettingsCalculator
{
    /// <summary>
    /// Unit per case, number of cases, discount and restocking fee of a credit order. Case fields
    /// are available only when cases are used and the form builder shows them; the others when the
    /// form builder shows them.
    /// </summary>
    public static (FormBuilderFieldSetting UnitPerCase, FormBuilderFieldSetting NumberOfCases, FormBuilderFieldSetting Discount, FormBuilderFieldSetting RestockingFee)
        GetCreditOrderFieldSettings(FormBuilderDocumentSettings settings, bool useCases)
    {
        var returnOrder = settings?.ReturnOrderSettings;

        return (Available(returnOrder?.UnitPerCase, useCases),
            Available(returnOrder?.NumberOfCases, useCases),
            Available(returnOrder?.Discount, true),
            Available(returnOrder?.RestockingFee, true));
    }

    private static FormBuilderFieldSetting Available(FormBuilderFieldSetting field, bool allowed) => new()
    {
        IsAvailable = allowed && field is { IsAvailable: true, IsVisible: true },
        IsVisible = field?.IsVisible == true,
        DictionaryName = field?.DictionaryName,
    };
}

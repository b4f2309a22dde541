/*
 * Describes a view model holding one settings item for each named field, from BillTo to Amount,
 * and exchanging them with SaleOrderPackingSlipPaymentTermPdfSettingsModel through SetModel and
 * GetModel. Unlike the sale order, ship order and shipping schedule settings interfaces, it
 * declares no ParentViewModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types;

public interface ISaleOrderPackingSlipPaymentTermPdfSettingsViewModel
{
    IFormBuilderSettingsItemViewModel BillTo { get; set; }

    IFormBuilderSettingsItemViewModel ShipTo { get; set; }

    IFormBuilderSettingsItemViewModel Date { get; set; }

    IFormBuilderSettingsItemViewModel Rep { get; set; }

    IFormBuilderSettingsItemViewModel CustomerPO { get; set; }

    IFormBuilderSettingsItemViewModel Terms { get; set; }

    IFormBuilderSettingsItemViewModel Note { get; set; }

    IFormBuilderSettingsItemViewModel LineNumber { get; set; }

    IFormBuilderSettingsItemViewModel Image { get; set; }

    IFormBuilderSettingsItemViewModel ItemName { get; set; }

    IFormBuilderSettingsItemViewModel Description { get; set; }

    IFormBuilderSettingsItemViewModel Qty { get; set; }

    IFormBuilderSettingsItemViewModel Uom { get; set; }

    IFormBuilderSettingsItemViewModel Rate { get; set; }

    IFormBuilderSettingsItemViewModel Amount { get; set; }

    /// <summary>
    /// Asynchronous, so await the returned Task before relying on the initialized state.
    /// </summary>
    Task Initialize();

    SaleOrderPackingSlipPaymentTermPdfSettingsModel GetModel();

    void SetModel(SaleOrderPackingSlipPaymentTermPdfSettingsModel model);
}

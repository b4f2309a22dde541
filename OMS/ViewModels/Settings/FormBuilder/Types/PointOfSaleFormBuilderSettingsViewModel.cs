/*
 * Holds the two form-builder items for point-of-sale draft PDFs. Initialize fills both through the
 * base class's CreateViewModel, and GetModel packs their models into a
 * PointOfSaleFormBuilderSettingsModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    public class PointOfSaleFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<PointOfSaleFormBuilderSettingsModel>, IPointOfSaleFormBuilderSettingsViewModel
    {
        #region Fields

        private IFormBuilderSettingsItemViewModel _priceOnDraftReceiptPdf;
        private IFormBuilderSettingsItemViewModel _priceOnDraftInvoicePdf;

        #endregion

        #region Public properties

        public IFormBuilderSettingsItemViewModel PriceOnDraftReceiptPdf { get => _priceOnDraftReceiptPdf; set => _priceOnDraftReceiptPdf = value; }
        public IFormBuilderSettingsItemViewModel PriceOnDraftInvoicePdf { get => _priceOnDraftInvoicePdf; set => _priceOnDraftInvoicePdf = value; }

        #endregion

        #region Protected methods

        public override async Task Initialize()
        {
            // The receipt item is created before the invoice item, and each await finishes before
            // the next starts, so the two are built one after the other.
            PriceOnDraftReceiptPdf = await CreateViewModel();
            PriceOnDraftInvoicePdf = await CreateViewModel();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The null-conditional reads leave a property null in the returned model if GetModel runs
        /// before Initialize has set that item.
        /// </summary>
        public override PointOfSaleFormBuilderSettingsModel GetModel() => new PointOfSaleFormBuilderSettingsModel
        {
            PriceOnDraftReceiptPdf = PriceOnDraftReceiptPdf?.Model,
            PriceOnDraftInvoicePdf = PriceOnDraftInvoicePdf?.Model,
        };

        #endregion
    }
}

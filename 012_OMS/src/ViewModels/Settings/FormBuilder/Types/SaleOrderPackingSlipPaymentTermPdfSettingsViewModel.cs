using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    /// <summary>
    /// Settings page for the fields shown on packing slip PDFs that carry payment terms. Unlike the
    /// sales order page, it keeps no list of all fields and has no "custom fields after" choice.
    /// </summary>
    public class SaleOrderPackingSlipPaymentTermPdfSettingsViewModel : BaseFormBuilderSettingsViewModel<SaleOrderPackingSlipPaymentTermPdfSettingsModel>, ISaleOrderPackingSlipPaymentTermPdfSettingsViewModel
    {
        private IFormBuilderSettingsItemViewModel _billTo;
        private IFormBuilderSettingsItemViewModel _shipTo;
        private IFormBuilderSettingsItemViewModel _date;
        private IFormBuilderSettingsItemViewModel _rep;
        private IFormBuilderSettingsItemViewModel _customerPO;
        private IFormBuilderSettingsItemViewModel _terms;
        private IFormBuilderSettingsItemViewModel _note;
        private IFormBuilderSettingsItemViewModel _lineNumber;
        private IFormBuilderSettingsItemViewModel _image;
        private IFormBuilderSettingsItemViewModel _itemName;
        private IFormBuilderSettingsItemViewModel _description;
        private IFormBuilderSettingsItemViewModel _qty;
        private IFormBuilderSettingsItemViewModel _uom;
        private IFormBuilderSettingsItemViewModel _rate;
        private IFormBuilderSettingsItemViewModel _amount;

        public IFormBuilderSettingsItemViewModel BillTo => _billTo;
        public IFormBuilderSettingsItemViewModel ShipTo => _shipTo;
        public IFormBuilderSettingsItemViewModel Date => _date;
        public IFormBuilderSettingsItemViewModel Rep => _rep;
        public IFormBuilderSettingsItemViewModel CustomerPO => _customerPO;
        public IFormBuilderSettingsItemViewModel Terms => _terms;
        public IFormBuilderSettingsItemViewModel Note => _note;
        public IFormBuilderSettingsItemViewModel LineNumber => _lineNumber;
        public IFormBuilderSettingsItemViewModel Image => _image;
        public IFormBuilderSettingsItemViewModel ItemName => _itemName;
        public IFormBuilderSettingsItemViewModel Description => _description;
        public IFormBuilderSettingsItemViewModel Qty => _qty;
        public IFormBuilderSettingsItemViewModel Uom => _uom;
        public IFormBuilderSettingsItemViewModel Rate => _rate;
        public IFormBuilderSettingsItemViewModel Amount => _amount;

        /// <summary>
        /// Creates each field in turn. Until this finishes, the fields are null and GetModel
        /// returns null for them.
        /// </summary>
        public override async Task Initialize()
        {
            _billTo = await CreateViewModel();
            _shipTo = await CreateViewModel();
            _date = await CreateViewModel();
            _rep = await CreateViewModel();
            _customerPO = await CreateViewModel();
            _terms = await CreateViewModel();
            _note = await CreateViewModel();
            _lineNumber = await CreateViewModel();
            _image = await CreateViewModel();
            _itemName = await CreateViewModel();
            _description = await CreateViewModel();
            _qty = await CreateViewModel();
            _uom = await CreateViewModel();
            _rate = await CreateViewModel();
            _amount = await CreateViewModel();
        }

        /// <summary>
        /// Builds a new model from the items' current models. A field that is missing or not yet
        /// created gives a null entry rather than an exception.
        /// </summary>
        public override SaleOrderPackingSlipPaymentTermPdfSettingsModel GetModel()
        {
            return new SaleOrderPackingSlipPaymentTermPdfSettingsModel
            {
                BillTo = _billTo?.Model,
                ShipTo = _shipTo?.Model,
                Date = _date?.Model,
                Rep = _rep?.Model,
                CustomerPO = _customerPO?.Model,
                Terms = _terms?.Model,
                Note = _note?.Model,
                LineNumber = _lineNumber?.Model,
                Image = _image?.Model,
                ItemName = _itemName?.Model,
                Description = _description?.Model,
                Qty = _qty?.Model,
                Uom = _uom?.Model,
                Rate = _rate?.Model,
                Amount = _amount?.Model
            };
        }
    }
}

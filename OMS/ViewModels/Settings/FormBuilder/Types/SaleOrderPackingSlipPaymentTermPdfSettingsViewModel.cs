/*
 * Holds the settings of the fifteen fields on a packing slip PDF that carries payment terms, each
 * as its own settings item. Initialize creates the items one after another, and GetModel copies
 * each item's current Model into a fresh settings model. Initialize must therefore finish before
 * GetModel returns anything but null entries. Unlike the sales order page, this class defines no
 * SetModel of its own.
 */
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
        /// <summary>
        /// GetModel reads these fields directly, so replacing an item through its property changes
        /// what GetModel returns for that entry.
        /// </summary>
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

        /// <summary>
        /// The setters only swap the stored item. Nothing here re-creates the new item or binds its
        /// Model, so a caller that assigns an item must set it up itself.
        /// </summary>
        public IFormBuilderSettingsItemViewModel BillTo { get => _billTo; set => _billTo = value; }
        public IFormBuilderSettingsItemViewModel ShipTo { get => _shipTo; set => _shipTo = value; }
        public IFormBuilderSettingsItemViewModel Date { get => _date; set => _date = value; }
        public IFormBuilderSettingsItemViewModel Rep { get => _rep; set => _rep = value; }
        public IFormBuilderSettingsItemViewModel CustomerPO { get => _customerPO; set => _customerPO = value; }
        public IFormBuilderSettingsItemViewModel Terms { get => _terms; set => _terms = value; }
        public IFormBuilderSettingsItemViewModel Note { get => _note; set => _note = value; }
        public IFormBuilderSettingsItemViewModel LineNumber { get => _lineNumber; set => _lineNumber = value; }
        public IFormBuilderSettingsItemViewModel Image { get => _image; set => _image = value; }
        public IFormBuilderSettingsItemViewModel ItemName { get => _itemName; set => _itemName = value; }
        public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }
        public IFormBuilderSettingsItemViewModel Qty { get => _qty; set => _qty = value; }
        public IFormBuilderSettingsItemViewModel Uom { get => _uom; set => _uom = value; }
        public IFormBuilderSettingsItemViewModel Rate { get => _rate; set => _rate = value; }
        public IFormBuilderSettingsItemViewModel Amount { get => _amount; set => _amount = value; }

        /// <summary>
        /// Creates each field in turn. Until this finishes, the fields are null and GetModel
        /// returns null for them.
        /// </summary>
        public override async Task Initialize()
        {
            // Each await completes before the next item is created, so the items are always made
            // in this fixed order. If one creation throws, every field after it stays null, and
            // GetModel returns null for those entries.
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
            // Each entry is read at the moment of the call, so calling GetModel again after an
            // item's Model has changed picks up the newer value.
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

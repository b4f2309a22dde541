/*
 * Holds one settings item view model for each of eight scan-form columns and turns them into an
 * ItemReceiptScanFormBuilderSettingsModel. Initialize fills the eight properties in turn by
 * awaiting the inherited CreateViewModel. GetModel then reads each item's Model into a new
 * settings model. Callers should await Initialize before GetModel. Because the setters are public,
 * a caller may also replace an item, and GetModel then saves the replacement's Model.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    /// <summary>
    /// Settings for the scanning form. It keeps no list of its items, so no custom-field anchor is
    /// tracked among these columns.
    /// </summary>
    public class ItemReceiptScanFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<ItemReceiptScanFormBuilderSettingsModel>, IItemReceiptScanFormBuilderSettingsViewModel
    {
        #region Private Fields

        /// <summary>
        /// Each field backs one column property below and is written only by Initialize or by the
        /// public setters.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _scanPallet;
        private IFormBuilderSettingsItemViewModel _piecesPerUnit;
        private IFormBuilderSettingsItemViewModel _unitPerCase;
        private IFormBuilderSettingsItemViewModel _totalCases;
        private IFormBuilderSettingsItemViewModel _length;
        private IFormBuilderSettingsItemViewModel _width;
        private IFormBuilderSettingsItemViewModel _height;
        private IFormBuilderSettingsItemViewModel _itemWeight;

        #endregion

        #region Public Properties

        /// <summary>
        /// The setter only stores the item and raises no change notification itself.
        /// </summary>
        public IFormBuilderSettingsItemViewModel ScanPallet
        {
            get => _scanPallet;
            set => _scanPallet = value;
        }

        public IFormBuilderSettingsItemViewModel PiecesPerUnit
        {
            get => _piecesPerUnit;
            set => _piecesPerUnit = value;
        }

        public IFormBuilderSettingsItemViewModel UnitPerCase
        {
            get => _unitPerCase;
            set => _unitPerCase = value;
        }

        public IFormBuilderSettingsItemViewModel TotalCases
        {
            get => _totalCases;
            set => _totalCases = value;
        }

        public IFormBuilderSettingsItemViewModel Length
        {
            get => _length;
            set => _length = value;
        }

        public IFormBuilderSettingsItemViewModel Width
        {
            get => _width;
            set => _width = value;
        }

        public IFormBuilderSettingsItemViewModel Height
        {
            get => _height;
            set => _height = value;
        }

        public IFormBuilderSettingsItemViewModel ItemWeight
        {
            get => _itemWeight;
            set => _itemWeight = value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each CreateViewModel call builds one column's item. If Initialize has not run, every
        /// property stays null.
        /// </summary>
        public override async Task Initialize() 
        {
            // Items are awaited one at a time, so each column's item finishes initializing before
            // the next is created. The order does not affect the saved model, because GetModel
            // assigns each column by name.
            ScanPallet = await CreateViewModel();
            PiecesPerUnit = await CreateViewModel();
            UnitPerCase = await CreateViewModel();
            TotalCases = await CreateViewModel();
            Length = await CreateViewModel();
            Width = await CreateViewModel();
            Height = await CreateViewModel();
            ItemWeight = await CreateViewModel();
        }


        /// <summary>
        /// A column whose item was never created is saved as null.
        /// </summary>
        public override ItemReceiptScanFormBuilderSettingsModel GetModel()
        {
            // ScanPallet is read through its field and the others through their properties; the
            // properties are plain pass-throughs, so both give the same item.
            var model = new ItemReceiptScanFormBuilderSettingsModel
            {
                ScanPallet = this._scanPallet?.Model,
                PiecesPerUnit = this.PiecesPerUnit?.Model,
                UnitPerCase = this.UnitPerCase?.Model,
                TotalCases = this.TotalCases?.Model,
                Length = this.Length?.Model,
                Width = this.Width?.Model,
                Height = this.Height?.Model,
                ItemWeight = this.ItemWeight?.Model,
            };
            // A new settings model is returned on each call, and its entries are whatever each
            // item's Model returns at that moment.
            return model;
        }

        #endregion
    }
}

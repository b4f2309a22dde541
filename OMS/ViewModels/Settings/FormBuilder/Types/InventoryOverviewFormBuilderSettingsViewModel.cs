/*
 * Edits the inventory overview settings: twenty-seven field items, a quantity mode, export and
 * display flags, an export title, a category sort mode, and a per-user export folder. Initialize
 * must run before SetModel, because SetModel writes into the item view models that Initialize
 * creates. SetModel loads a stored InventoryOverviewFormBuilderSettingsModel into the items and
 * plain properties, and GetModel builds a new model from their current values. The export folder
 * works differently: it is read and written on the injected UserSettings directly, through the
 * browse and reset commands, and never passes through SetModel or GetModel.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Resources;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.Shared.Common.Enums;
using System.Threading.Tasks;
using System.Windows;
using OMS.Utils.Settings;

namespace OMS.ViewModels.Settings.FormBuilder.Types;
using Dictionary = OMS.Resources.Dictionary;

public class InventoryOverviewFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<InventoryOverviewFormBuilderSettingsModel>, IInventoryOverviewFormBuilderSettingsViewModel
{
    #region Private Fields
    
    /// <summary>
    /// The item fields stay null until Initialize runs. SetModel dereferences them without any
    /// check.
    /// </summary>
    private IFormBuilderSettingsItemViewModel _name;
    private IFormBuilderSettingsItemViewModel _description;
    private IFormBuilderSettingsItemViewModel _casePack;
    private IFormBuilderSettingsItemViewModel _expirationDate;
    private IFormBuilderSettingsItemViewModel _lot;
    private IFormBuilderSettingsItemViewModel _quantityOnPo;
    private IFormBuilderSettingsItemViewModel _totalQuantity;
    private IFormBuilderSettingsItemViewModel _offeredQuantity;
    private IFormBuilderSettingsItemViewModel _unitPrice;
    private IFormBuilderSettingsItemViewModel _casePrice;
    private IFormBuilderSettingsItemViewModel _unitsAvailable;
    private IFormBuilderSettingsItemViewModel _margin;
    private IFormBuilderSettingsItemViewModel _available;
    private IFormBuilderSettingsItemViewModel _inStock;
    private IFormBuilderSettingsItemViewModel _mpNumber;
    private IFormBuilderSettingsItemViewModel _upc;
    private IFormBuilderSettingsItemViewModel _cost;
    private IFormBuilderSettingsItemViewModel _dateCreated;
    private IFormBuilderSettingsItemViewModel _lastReceivedOn;
    private IFormBuilderSettingsItemViewModel _category;
    private IFormBuilderSettingsItemViewModel _brand;
    private IFormBuilderSettingsItemViewModel _suggestQty;
    private IFormBuilderSettingsItemViewModel _ratePerPiece;
    private IFormBuilderSettingsItemViewModel _rate;
    private IFormBuilderSettingsItemViewModel _netPercent;
    private IFormBuilderSettingsItemViewModel _netValue;
    private IFormBuilderSettingsItemViewModel _totalNetValue;
    /// <summary>
    /// The non-item settings start at these defaults: ActualQty, every export and display flag
    /// true, Alphabetical sorting and a null title. They hold until SetModel replaces them, so
    /// anything read before loading shows every option enabled.
    /// </summary>
    private InventoryOverviewQuantityMode _quantityMode = InventoryOverviewQuantityMode.ActualQty;
    private bool _exportExcelEnabled = true;
    private bool _exportExcelWithImagesEnabled = true;
    private bool _exportPdfEnabled = true;
    private bool _exportEmailEnabled = true;
    private bool _exportByBrandEnabled = true;
    private bool _exportByBrandWithImagesEnabled = true;
    private string _exportTitle;
    private bool _showCompanyLogo = true;
    private bool _showRetailMsrp = true;
    private bool _showPriceRate = true;
    private bool _showLotExpirationDetails = true;
    private bool _highlightIncomingPoRows = true;
    private InventoryOverviewCategorySortMode _exportCategorySortMode = InventoryOverviewCategorySortMode.Alphabetical;
    /// <summary>
    /// ExportDirectory reads and writes OfferSheetExportDirectory on this instance directly instead
    /// of keeping its own copy.
    /// </summary>
    private readonly UserSettings _userSettings;
    /// <summary>
    /// Used only to open the folder picker in BrowseExportDirectory.
    /// </summary>
    private readonly DialogHelper _dialogHelper;
    /// <summary>
    /// Used only to show the invalid-folder message when a chosen folder is rejected.
    /// </summary>
    private readonly MessageDialog _messageDialog;

    #endregion

    #region Public Constructors

    /// <summary>
    /// The three dependencies are stored exactly as given. Nothing is created or loaded here, so
    /// the item properties stay null until Initialize.
    /// </summary>
    public InventoryOverviewFormBuilderSettingsViewModel(UserSettings userSettings, DialogHelper dialogHelper, MessageDialog messageDialog)
    {
        _userSettings = userSettings;
        _dialogHelper = dialogHelper;
        _messageDialog = messageDialog;
    }

    #endregion

    #region Commands

    /// <summary>
    /// These bind the folder picker and the folder reset to the private methods below through the
    /// base's GetCommand.
    /// </summary>
    public DelegateCommand BrowseExportDirectoryCommand => GetCommand(() => BrowseExportDirectoryCommand, BrowseExportDirectory);
    public DelegateCommand ResetExportDirectoryCommand => GetCommand(() => ResetExportDirectoryCommand, ResetExportDirectory);

    #endregion

    #region Public Properties

    /// <summary>
    /// Like the other pass-through properties, these raise no PropertyChanged, so setting them in
    /// code is not announced to bindings. Only ExportDirectory sends notifications.
    /// </summary>
    public IFormBuilderSettingsItemViewModel Name { get => _name; set => _name = value; }
    
    public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }
    
    public IFormBuilderSettingsItemViewModel CasePack { get => _casePack; set => _casePack = value; }
    
    public IFormBuilderSettingsItemViewModel ExpirationDate { get => _expirationDate; set => _expirationDate = value; }
    
    public IFormBuilderSettingsItemViewModel Lot { get => _lot; set => _lot = value; }
    
    public IFormBuilderSettingsItemViewModel QuantityOnPo { get => _quantityOnPo; set => _quantityOnPo = value; }
    
    public IFormBuilderSettingsItemViewModel TotalQuantity { get => _totalQuantity; set => _totalQuantity = value; }
    
    public IFormBuilderSettingsItemViewModel OfferedQuantity { get => _offeredQuantity; set => _offeredQuantity = value; }

    public IFormBuilderSettingsItemViewModel CasePrice { get => _casePrice; set => _casePrice = value; }

    public IFormBuilderSettingsItemViewModel UnitsAvailable { get => _unitsAvailable; set => _unitsAvailable = value; }

    public IFormBuilderSettingsItemViewModel UnitPrice { get => _unitPrice; set => _unitPrice = value; }

    public IFormBuilderSettingsItemViewModel Margin { get => _margin; set => _margin = value; }

    public IFormBuilderSettingsItemViewModel Available { get => _available; set => _available = value; }

    public IFormBuilderSettingsItemViewModel InStock { get => _inStock; set => _inStock = value; }

    public IFormBuilderSettingsItemViewModel MPNumber { get => _mpNumber; set => _mpNumber = value; }

    public IFormBuilderSettingsItemViewModel UPC { get => _upc; set => _upc = value; }

    public IFormBuilderSettingsItemViewModel Cost { get => _cost; set => _cost = value; }

    public IFormBuilderSettingsItemViewModel DateCreated { get => _dateCreated; set => _dateCreated = value; }

    public IFormBuilderSettingsItemViewModel LastReceivedOn { get => _lastReceivedOn; set => _lastReceivedOn = value; }

    public IFormBuilderSettingsItemViewModel Category { get => _category; set => _category = value; }

    public IFormBuilderSettingsItemViewModel Brand { get => _brand; set => _brand = value; }

    public IFormBuilderSettingsItemViewModel SuggestQty { get => _suggestQty; set => _suggestQty = value; }

    public IFormBuilderSettingsItemViewModel RatePerPiece { get => _ratePerPiece; set => _ratePerPiece = value; }

    public IFormBuilderSettingsItemViewModel Rate { get => _rate; set => _rate = value; }

    public IFormBuilderSettingsItemViewModel NetPercent { get => _netPercent; set => _netPercent = value; }

    public IFormBuilderSettingsItemViewModel NetValue { get => _netValue; set => _netValue = value; }

    public IFormBuilderSettingsItemViewModel TotalNetValue { get => _totalNetValue; set => _totalNetValue = value; }

    /// <summary>
    /// SetModel fills QuantityMode and ExportCategorySortMode through resolver classes rather than
    /// copying them straight from the model.
    /// </summary>
    public InventoryOverviewQuantityMode QuantityMode { get => _quantityMode; set => _quantityMode = value; }
    
    public bool ExportExcelEnabled { get => _exportExcelEnabled; set => _exportExcelEnabled = value; }

    public bool ExportExcelWithImagesEnabled { get => _exportExcelWithImagesEnabled; set => _exportExcelWithImagesEnabled = value; }

    public bool ExportPdfEnabled { get => _exportPdfEnabled; set => _exportPdfEnabled = value; }

    public bool ExportEmailEnabled { get => _exportEmailEnabled; set => _exportEmailEnabled = value; }

    public bool ExportByBrandEnabled { get => _exportByBrandEnabled; set => _exportByBrandEnabled = value; }

    public bool ExportByBrandWithImagesEnabled { get => _exportByBrandWithImagesEnabled; set => _exportByBrandWithImagesEnabled = value; }

    /// <summary>
    /// ExportTitle has no default and passes through unchanged in both directions, so a null title
    /// stays null.
    /// </summary>
    public string ExportTitle { get => _exportTitle; set => _exportTitle = value; }
    
    public bool ShowCompanyLogo { get => _showCompanyLogo; set => _showCompanyLogo = value; }
    
    public bool ShowRetailMsrp { get => _showRetailMsrp; set => _showRetailMsrp = value; }
    
    public bool ShowPriceRate { get => _showPriceRate; set => _showPriceRate = value; }
    
    public bool ShowLotExpirationDetails { get => _showLotExpirationDetails; set => _showLotExpirationDetails = value; }
    
    public bool HighlightIncomingPoRows { get => _highlightIncomingPoRows; set => _highlightIncomingPoRows = value; }

    public InventoryOverviewCategorySortMode ExportCategorySortMode { get => _exportCategorySortMode; set => _exportCategorySortMode = value; }

    /// <summary>
    /// Mirrors `UserSettings.OfferSheetExportDirectory` so the export dialog can
    /// bind to it the same way it would any other form-builder field.
    /// </summary>
    public string ExportDirectory
    {
        // Reads the setting fresh on every get, so there is no backing field that could fall out
        // of step with UserSettings.
        get => _userSettings.OfferSheetExportDirectory;
        set
        {
            _userSettings.OfferSheetExportDirectory = value;
            // HasExportDirectory is computed from the same setting, so it must be announced here
            // too. Without this second notification, a binding to it would keep its old value
            // after a browse or a reset.
            RaisePropertyChanged(() => ExportDirectory);
            // For example, a value of "  " is stored as given, but HasExportDirectory reports
            // false because IsNullOrWhiteSpace treats a whitespace-only string as empty.
            RaisePropertyChanged(() => HasExportDirectory);
        }
    }

    /// <summary>True when the user has configured a per-user export directory.</summary>
    public bool HasExportDirectory => !string.IsNullOrWhiteSpace(_userSettings.OfferSheetExportDirectory);

    #endregion

    /// <summary>
    /// Folder-picker for the export-directory field. Rejects a selected folder
    /// that is not usable for export.
    /// </summary>
    private void BrowseExportDirectory()
    {
        // A null or blank result from the picker ends the method here, for whatever reason it came
        // back that way, and the current folder is kept.
        var selected = _dialogHelper.SelectFolder();
        if (string.IsNullOrWhiteSpace(selected))
        {
            return;
        }

        // A folder that ExportDirectoryHelper.IsUsable rejects is never stored. The user sees the
        // invalid-directory message and the previous folder stays in place.
        if (!ExportDirectoryHelper.IsUsable(selected))
        {
            _messageDialog.Show(Dictionary.m_exportDirectoryInvalid);
            return;
        }

        // Assigning through the property, not through UserSettings, is what raises both change
        // notifications.
        ExportDirectory = selected;
    }

    private void ResetExportDirectory()
    {
        // Null clears the per-user folder, so HasExportDirectory becomes false and the setter
        // notifies both bindings.
        ExportDirectory = null;
    }

    #region Public Methods

    /// <summary>
    /// Awaits one item at a time in the order listed. SetModel depends on all twenty-seven being
    /// set, so a new field must be added here as well as in SetModel and GetModel.
    /// </summary>
    public override async Task Initialize()
    {
        Name = await CreateViewModel();
        Description = await CreateViewModel();
        CasePack = await CreateViewModel();
        ExpirationDate = await CreateViewModel();
        Lot = await CreateViewModel();
        QuantityOnPo = await CreateViewModel();
        TotalQuantity = await CreateViewModel();
        OfferedQuantity = await CreateViewModel();
        UnitPrice = await CreateViewModel();
        CasePrice = await CreateViewModel();
        UnitsAvailable = await CreateViewModel();
        Margin = await CreateViewModel();
        Available = await CreateViewModel();
        InStock = await CreateViewModel();
        MPNumber = await CreateViewModel();
        UPC = await CreateViewModel();
        Cost = await CreateViewModel();
        DateCreated = await CreateViewModel();
        LastReceivedOn = await CreateViewModel();
        Category = await CreateViewModel();
        Brand = await CreateViewModel();
        SuggestQty = await CreateViewModel();
        RatePerPiece = await CreateViewModel();
        Rate = await CreateViewModel();
        NetPercent = await CreateViewModel();
        NetValue = await CreateViewModel();
        TotalNetValue = await CreateViewModel();
    }

    public override void SetModel(InventoryOverviewFormBuilderSettingsModel model)
    {
        // The base version runs first, then each item's Model is replaced with the stored value.
        // The model must be non-null and every item must already exist, or this throws partway
        // through.
        base.SetModel(model);
        Name.Model = model.Name;
        Description.Model = model.Description;
        CasePack.Model = model.CasePack;
        ExpirationDate.Model = model.ExpirationDate;
        Lot.Model = model.Lot;
        QuantityOnPo.Model = model.QuantityOnPo;
        TotalQuantity.Model = model.TotalQuantity;
        OfferedQuantity.Model = model.OfferedQuantity;
        UnitPrice.Model = model.UnitPrice;
        CasePrice.Model = model.CasePrice;
        UnitsAvailable.Model = model.UnitsAvailable;
        Margin.Model = model.Margin;
        Available.Model = model.Available;
        InStock.Model = model.InStock;
        MPNumber.Model = model.MPNumber;
        UPC.Model = model.UPC;
        Cost.Model = model.Cost;
        DateCreated.Model = model.DateCreated;
        LastReceivedOn.Model = model.LastReceivedOn;
        Category.Model = model.Category;
        Brand.Model = model.Brand;
        SuggestQty.Model = model.SuggestQty;
        RatePerPiece.Model = model.RatePerPiece;
        Rate.Model = model.Rate;
        NetPercent.Model = model.NetPercent;
        NetValue.Model = model.NetValue;
        TotalNetValue.Model = model.TotalNetValue;
        // The quantity mode is not copied from a single property. It comes from
        // InventoryOverviewQuantityModeResolver, which is handed the whole model.
        QuantityMode = Models.Shared.Settings.FormBuilder.Types.InventoryOverviewQuantityModeResolver.Resolve(model);
        // Only an explicit false turns a flag off, because != false maps true to true and maps an
        // unset (null) value to true as well. A stored model with no value therefore loads with
        // the flag on, matching the field defaults.
        ExportExcelEnabled = model.ExportExcelEnabled != false;
        ExportExcelWithImagesEnabled = model.ExportExcelWithImagesEnabled != false;
        ExportPdfEnabled = model.ExportPdfEnabled != false;
        ExportEmailEnabled = model.ExportEmailEnabled != false;
        ExportByBrandEnabled = model.ExportByBrandEnabled != false;
        ExportByBrandWithImagesEnabled = model.ExportByBrandWithImagesEnabled != false;
        // The title is copied as it is, with no default substituted when it is empty or null.
        ExportTitle = model.ExportTitle;
        ShowCompanyLogo = model.ShowCompanyLogo != false;
        ShowRetailMsrp = model.ShowRetailMsrp != false;
        ShowPriceRate = model.ShowPriceRate != false;
        ShowLotExpirationDetails = model.ShowLotExpirationDetails != false;
        HighlightIncomingPoRows = model.HighlightIncomingPoRows != false;
        // The sort mode, like the quantity mode, is resolved from the whole model rather than read
        // from one field.
        ExportCategorySortMode = Models.Shared.Settings.FormBuilder.Types.InventoryOverviewCategorySortModeResolver.Resolve(model);
    }

    /// <summary>
    /// Each flag is written back as its current boolean, so a flag that was unset when loaded comes
    /// back as true after a SetModel then GetModel round trip. The export folder is not part of the
    /// result.
    /// </summary>
    public override InventoryOverviewFormBuilderSettingsModel GetModel()
    {
        // The item reads use ?. so a call before Initialize gives null item fields instead of
        // throwing, unlike SetModel.
        return new InventoryOverviewFormBuilderSettingsModel
        {
            Name = Name?.Model,
            Description = Description?.Model,
            CasePack = CasePack?.Model,
            ExpirationDate = ExpirationDate?.Model,
            Lot = Lot?.Model,
            QuantityOnPo = QuantityOnPo?.Model,
            TotalQuantity = TotalQuantity?.Model,
            OfferedQuantity = OfferedQuantity?.Model,
            UnitPrice = UnitPrice?.Model,
            CasePrice = CasePrice?.Model,
            UnitsAvailable = UnitsAvailable?.Model,
            Margin = Margin?.Model,
            Available = Available?.Model,
            InStock = InStock?.Model,
            MPNumber = MPNumber?.Model,
            UPC = UPC?.Model,
            Cost = Cost?.Model,
            DateCreated = DateCreated?.Model,
            LastReceivedOn = LastReceivedOn?.Model,
            Category = Category?.Model,
            Brand = Brand?.Model,
            SuggestQty = SuggestQty?.Model,
            RatePerPiece = RatePerPiece?.Model,
            Rate = Rate?.Model,
            NetPercent = NetPercent?.Model,
            NetValue = NetValue?.Model,
            TotalNetValue = TotalNetValue?.Model,
            QuantityMode = QuantityMode,
            ExportExcelEnabled = ExportExcelEnabled,
            ExportExcelWithImagesEnabled = ExportExcelWithImagesEnabled,
            ExportPdfEnabled = ExportPdfEnabled,
            ExportEmailEnabled = ExportEmailEnabled,
            ExportByBrandEnabled = ExportByBrandEnabled,
            ExportByBrandWithImagesEnabled = ExportByBrandWithImagesEnabled,
            ExportTitle = ExportTitle,
            ShowCompanyLogo = ShowCompanyLogo,
            ShowRetailMsrp = ShowRetailMsrp,
            ShowPriceRate = ShowPriceRate,
            ShowLotExpirationDetails = ShowLotExpirationDetails,
            HighlightIncomingPoRows = HighlightIncomingPoRows,
            ExportCategorySortMode = ExportCategorySortMode
        };
    }

    #endregion
}

/*
 * Keeps the settings for the manage pallet/lot form as nine item view models, one per form
 * element, and turns them into a ManagePalletLotFormBuilderSettingsModel. Initialize fills every
 * slot by awaiting CreateViewModel once per slot. GetModel later reads each slot's Model into a
 * new settings model, so Initialize has to run first for the result to carry values. The public
 * setters let callers replace an item at any time, and GetModel reports whatever object is in the
 * slot when it is called.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types;

public class ManagePalletLotFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<ManagePalletLotFormBuilderSettingsModel>, IManagePalletLotFormBuilderSettingsViewModel
{
    /// <summary>
    /// These backing fields stay null until Initialize or a setter assigns them, and GetModel
    /// accepts that null.
    /// </summary>
    private IFormBuilderSettingsItemViewModel _manageLotPalletTitle;
    private IFormBuilderSettingsItemViewModel _itemNameHeader;
    private IFormBuilderSettingsItemViewModel _qtyHeader;
    private IFormBuilderSettingsItemViewModel _lotPalletHeader;
    private IFormBuilderSettingsItemViewModel _qty;
    private IFormBuilderSettingsItemViewModel _pallet;
    private IFormBuilderSettingsItemViewModel _location;
    private IFormBuilderSettingsItemViewModel _lotNumber;
    private IFormBuilderSettingsItemViewModel _expirationDate;

    public IFormBuilderSettingsItemViewModel ManageLotPalletTitle { get => _manageLotPalletTitle; set => _manageLotPalletTitle = value; }
    public IFormBuilderSettingsItemViewModel ItemNameHeader { get => _itemNameHeader; set => _itemNameHeader = value; }
    public IFormBuilderSettingsItemViewModel QtyHeader { get => _qtyHeader; set => _qtyHeader = value; }
    public IFormBuilderSettingsItemViewModel LotPalletHeader { get => _lotPalletHeader; set => _lotPalletHeader = value; }
    public IFormBuilderSettingsItemViewModel Qty { get => _qty; set => _qty = value; }
    public IFormBuilderSettingsItemViewModel Pallet { get => _pallet; set => _pallet = value; }
    public IFormBuilderSettingsItemViewModel Location { get => _location; set => _location = value; }
    public IFormBuilderSettingsItemViewModel LotNumber { get => _lotNumber; set => _lotNumber = value; }
    public IFormBuilderSettingsItemViewModel ExpirationDate { get => _expirationDate; set => _expirationDate = value; }

    public override async Task Initialize()
    {
        // Each call finishes before the next one starts, so items are created one at a time in
        // this order. If any call fails, the later slots keep their earlier values.
        ManageLotPalletTitle = await CreateViewModel();
        ItemNameHeader = await CreateViewModel();
        QtyHeader = await CreateViewModel();
        LotPalletHeader = await CreateViewModel();
        Qty = await CreateViewModel();
        Pallet = await CreateViewModel();
        Location = await CreateViewModel();
        LotNumber = await CreateViewModel();
        ExpirationDate = await CreateViewModel();
    }

    public override ManagePalletLotFormBuilderSettingsModel GetModel()
    {
        // The null-conditional reads turn an unset slot into a null entry instead of throwing, so
        // calling this before Initialize gives a model with all nine entries null.
        return new ManagePalletLotFormBuilderSettingsModel
        {
            ManageLotPalletTitle = ManageLotPalletTitle?.Model,
            ItemNameHeader = ItemNameHeader?.Model,
            QtyHeader = QtyHeader?.Model,
            LotPalletHeader = LotPalletHeader?.Model,
            Qty = Qty?.Model,
            Pallet = Pallet?.Model,
            Location = Location?.Model,
            LotNumber = LotNumber?.Model,
            ExpirationDate = ExpirationDate?.Model
        };
    }
}

/*
 * Keeps the pallet label settings as eight pallet-label item view models and converts them into a
 * PalletLabelFormBuilderSettingsModel. Initialize awaits CreatePalletLabelViewModel once per slot,
 * in declaration order. GetModel then reads each slot's Model into a new settings model. Both
 * methods work only through the eight properties, so if a slot is replaced through its setter
 * between the two calls, GetModel reports the replacement.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types;

public class PalletLabelFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<PalletLabelFormBuilderSettingsModel>, IPalletLabelFormBuilderSettingsViewModel
{
    /// <summary>
    /// These fields use the pallet-label item interface rather than the general item interface.
    /// Initialize calls CreatePalletLabelViewModel, not CreateViewModel, to get values of that
    /// type.
    /// </summary>
    private IFormBuilderPalletLabelSettingsItemViewModel _palletName;
    private IFormBuilderPalletLabelSettingsItemViewModel _addressTo;
    private IFormBuilderPalletLabelSettingsItemViewModel _addressFrom;
    private IFormBuilderPalletLabelSettingsItemViewModel _brand;
    private IFormBuilderPalletLabelSettingsItemViewModel _customerPoNumber;
    private IFormBuilderPalletLabelSettingsItemViewModel _shippingInstructions;
    private IFormBuilderPalletLabelSettingsItemViewModel _cartonsOnPallet;
    private IFormBuilderPalletLabelSettingsItemViewModel _totalForShipment;

    public IFormBuilderPalletLabelSettingsItemViewModel PalletName { get => _palletName; set => _palletName = value; }
    public IFormBuilderPalletLabelSettingsItemViewModel AddressTo { get => _addressTo; set => _addressTo = value; }
    public IFormBuilderPalletLabelSettingsItemViewModel AddressFrom { get => _addressFrom; set => _addressFrom = value; }
    public IFormBuilderPalletLabelSettingsItemViewModel Brand { get => _brand; set => _brand = value; }
    public IFormBuilderPalletLabelSettingsItemViewModel CustomerPoNumber { get => _customerPoNumber; set => _customerPoNumber = value; }
    public IFormBuilderPalletLabelSettingsItemViewModel ShippingInstructions { get => _shippingInstructions; set => _shippingInstructions = value; }
    public IFormBuilderPalletLabelSettingsItemViewModel CartonsOnPallet { get => _cartonsOnPallet; set => _cartonsOnPallet = value; }
    public IFormBuilderPalletLabelSettingsItemViewModel TotalForShipment { get => _totalForShipment; set => _totalForShipment = value; }

    public override async Task Initialize()
    {
        // The awaits run one after another, so creation happens one slot at a time in this order.
        // If a call throws, the remaining slots keep their previous values, which is null on a
        // first run.
        PalletName = await CreatePalletLabelViewModel();
        AddressTo = await CreatePalletLabelViewModel();
        AddressFrom = await CreatePalletLabelViewModel();
        Brand = await CreatePalletLabelViewModel();
        CustomerPoNumber = await CreatePalletLabelViewModel();
        ShippingInstructions = await CreatePalletLabelViewModel();
        CartonsOnPallet = await CreatePalletLabelViewModel();
        TotalForShipment = await CreatePalletLabelViewModel();
    }

    /// <summary>
    /// Each entry of the returned model comes from the matching slot's Model at the moment of this
    /// call. Later changes to the slots do not replace entries in a model that was already
    /// returned.
    /// </summary>
    public override PalletLabelFormBuilderSettingsModel GetModel()
    {
        // The null-conditional reads let this run before Initialize: any slot still null produces
        // a null entry instead of an exception.
        return new PalletLabelFormBuilderSettingsModel()
        {
            PalletName = PalletName?.Model,
            AddressTo = AddressTo?.Model,
            AddressFrom = AddressFrom?.Model,
            Brand = Brand?.Model,
            CustomerPoNumber = CustomerPoNumber?.Model,
            ShippingInstructions = ShippingInstructions?.Model,
            CartonsOnPallet = CartonsOnPallet?.Model,
            TotalForShipment = TotalForShipment?.Model
        };
    }
}

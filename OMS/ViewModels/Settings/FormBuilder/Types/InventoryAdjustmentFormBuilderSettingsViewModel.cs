/*
 * Backs the inventory adjustment form's settings with two items, lot number and quantity
 * difference. Initialize creates each one by awaiting the base's CreateViewModel. GetModel later
 * gathers their Model values into a new InventoryAdjustmentFormBuilderSettingsModel.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types;

public class InventoryAdjustmentFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<InventoryAdjustmentFormBuilderSettingsModel>, IInventoryAdjustmentFormBuilderSettingsViewModel
{
    #region Private Fields

    private IFormBuilderSettingsItemViewModel _lotNumber;
    private IFormBuilderSettingsItemViewModel _qtyDifference;

    #endregion

    #region Public Properties

    public IFormBuilderSettingsItemViewModel LotNumber { get => _lotNumber; set => _lotNumber = value; }
    public IFormBuilderSettingsItemViewModel QtyDifference { get => _qtyDifference; set => _qtyDifference = value; }

    #endregion

    #region Public Methods

    /// <summary>
    /// LotNumber is created and assigned before QtyDifference is requested, since each await
    /// completes first.
    /// </summary>
    public override async Task Initialize()
    {
        LotNumber = await CreateViewModel();
        QtyDifference = await CreateViewModel();
    }

    /// <summary>
    /// If either item is still null, as it is before Initialize, the result gets a null field
    /// instead of an exception.
    /// </summary>
    public override InventoryAdjustmentFormBuilderSettingsModel GetModel()
    {
        return new InventoryAdjustmentFormBuilderSettingsModel
        {
            LotNumber = LotNumber?.Model,
            QtyDifference = QtyDifference?.Model
        };
    }

    #endregion
}

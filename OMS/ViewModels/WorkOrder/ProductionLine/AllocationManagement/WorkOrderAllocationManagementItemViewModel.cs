/*
 * Works out which allocation actions a work order bill-of-material line offers and which
 * allocation type it starts with. InitStatus reads the item type, the quantities and the parent's
 * IsNotClosed state. It then sets AllocationType and turns on the Can* flags that apply.
 * CheckAvailableOnlyCreateNewPO reads those flags and switches the type to CreateNewPO when
 * creating a new PO is the only action left, so it belongs after InitStatus.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Remote.Services;
using OMS.Utils;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.ItemReceipt;
using OMS.ViewModels.TransferOrder;
using OMS.ViewModels.WorkOrder;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Controls;
using OMS.View.Core.Controls.Dialog;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.WorkOrder.ProductionLine.AllocationManagement
{
    /// <summary>
    /// WorkOrderAllocationManagementItemViewModel
    /// </summary>
    public partial class WorkOrderAllocationManagementItemViewModel : EditViewModel<WorkOrderBillOfMaterialAllocationInfoDto>
    {

        /// <summary>
        /// CheckAvailableOnlyCreateNewPO.
        /// </summary>
        public void CheckAvailableOnlyCreateNewPO()
        {
            // AvailableOnlyCreateNewPO reads the flags InitStatus sets, so this only has an effect
            // after InitStatus has run. When it returns false, AllocationType is left as it was.
            if (AvailableOnlyCreateNewPO())
            {
                AllocationType = AllocationType.CreateNewPO;
            }
        }

        /// <summary>
        /// InitializeStatus
        /// </summary>
        public void InitStatus()
        {
            // Generic items get no allocation at all: type None, no action choice and no
            // adjustment. The other flags are not touched.
            if (Model.ItemType == ItemType.Generic)
            {
                AllocationType = AllocationType.None;
                CanChooseAction = false;
                CanCreateAdjustment = false;
                return;
            }

            // The same outcome applies when the work order needs none of the item, for example a
            // line with QuantityOnWorkOrder 0.
            if (QuantityOnWorkOrder == 0)
            {
                AllocationType = AllocationType.None;
                CanChooseAction = false;
                CanCreateAdjustment = false;
                return;
            }

            // From here the line starts as Available. The Can* flags below are only ever set to
            // true in this method, never cleared, so a flag turned on by an earlier call stays on.
            CanChooseAction = false;
            AllocationType = AllocationType.Available;

            if (ParentViewModel.IsNotClosed)
            {
                CanSetNotReserved = true;
                // Non-inventory items go straight to CreateNewPO and skip the inventory checks
                // below.
                if (Model.ItemType == ItemType.NonInventoryItem)
                {
                    AllocationType = AllocationType.CreateNewPO;
                    CanCreateNewPO = true;
                    return;
                }

                if (Model.ItemType.IsInventoryOrAssembly())
                {
                    CanCreateAdjustment = true;

                    if (Model.CanReserved)
                    {
                        CanReservePO = true;
                    }

                    // With no IncreasedQty the whole requirement must be covered: on hand 5 plus
                    // already allocated 3 meets a work order quantity of 8. With IncreasedQty set,
                    // only the increase is checked against on hand, so an increase of 4 against 5
                    // on hand passes.
                    if (IncreasedQty == null ? QuantityOnHand + SummaryAllocated >= QuantityOnWorkOrder : IncreasedQty <= QuantityOnHand)
                    {
                        CanAutoAllocate = true;
                    }

                    if (Model.CanAllocateAndReserved)
                    {
                        CanAllocateAvailableAndReservePO = true;
                    }

                    // The error message flag is raised when a reservation already exists but
                    // neither reserving nor allocating-and-reserving is allowed for the line.
                    if (Model.QuantityReserved > 0 && !Model.CanReserved && !Model.CanAllocateAndReserved)
                    {
                        ShowErrorMessage = true;
                    }
                }
            }
            else
            {
                // For a closed work order no adjustment is offered, and only the action that
                // matches the current AllocationType is enabled.
                CanCreateAdjustment = false;
                if (AllocationType == AllocationType.Available)
                {
                    CanAutoAllocate = true;
                    return;
                }

                if (AllocationType == AllocationType.AllocateAvailableAndReservePO)
                {
                    CanAllocateAvailableAndReservePO = true;
                    return;
                }

                if (AllocationType == AllocationType.AllocateAvailableAndCreateNewPO)
                {
                    CanAllocateAvailableAndCreateNewPO = true;
                    return;
                }

                if (AllocationType == AllocationType.CreateNewPO)
                {
                    CanCreateNewPO = true;
                    return;
                }

                if (AllocationType == AllocationType.ReservePO)
                {
                    CanReservePO = true;
                    return;
                }
            }
        }

        private bool AvailableOnlyCreateNewPO()
        {
            // True only for an open work order where CreateNewPO is the single enabled action
            // among the five flags checked.
            return !CanAutoAllocate && !CanAllocateAvailableAndReservePO && !CanAllocateAvailableAndCreateNewPO
                && CanCreateNewPO && !CanReservePO && ParentViewModel.IsNotClosed;
        }
    }
}

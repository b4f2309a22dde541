/*
 * Backs one assembly order line in the allocation manager, exposing commands for purchase order
 * lists, opening a PO document, searching locations and creating an inventory adjustment.
 * InitStatus works out which allocation actions the line may offer from its item type, its
 * quantities and whether the parent order is still open, and records them in the Can... flags.
 * CheckAvaliableOnlyCreateNewPO reads those same flags, so it only gives a meaningful answer after
 * InitStatus has run. Creating an adjustment is gated on both an entered quantity and a chosen
 * location.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using POModel = OMS.Domain.Models.PurchaseOrders.AllocationManagerPONumberModel;

namespace OMS.ViewModels.AssemblyOrder.Edit.AllocationManagment
{
    public partial class AssemblyOrderAllocationManagmentItemViewModel : EditViewModel<OMS.Domain.Models.AssemblyOrder.AssemblyOrderItemAllocationModel>
    {
        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Commands

        public DelegateCommand ShowPOListCommand
        {
            get
            {
                return this.GetCommand(() => this.ShowPOListCommand, this.ShowPOList);
            }
        }

        public DelegateCommand ShowReservedPOListCommand
        {
            get
            {
                return this.GetCommand(() => this.ShowReservedPOListCommand, this.ShowReservedPOList);
            }
        }

        public DelegateCommand ShowAvailIncomingPOListCommand
        {
            get
            {
                return this.GetCommand(() => this.ShowAvailIncomingPOListCommand, this.ShowAvailIncomingPOList);
            }
        }

        public DelegateCommand OpenDocumentCommand
        {
            get
            {
                // The command receives the purchase order row to open as its parameter.
                return this.GetCommand<DelegateCommand, POModel>(() => this.OpenDocumentCommand, this.OpenDocument);
            }
        }

        public AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchLocationsCommand
        {
            get
            {
                // Runs asynchronously and takes the search filter typed by the user as its
                // parameter.
                return this.GetAsyncCommand<AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel>, Domain.Models.Filter.SearchFilterModel>(() => this.SearchLocationsCommand, this.SearchLocations);
            }
        }

        public DelegateCommand CreateAdjustmentCommand
        {
            get
            {
                // CanCreateOrderAdjustment is the can-execute check, so the command stays disabled
                // until a quantity and a location are both set.
                return this.GetCommand(() => this.CreateAdjustmentCommand, this.CreateAdjustment, this.CanCreateOrderAdjustment);
            }
        }

        #endregion

        #region Properties

        public bool DisableAdjustmentValidation
        {
            get
            {
                // True when adjustments are not allowed at all, or when they are allowed but no
                // quantity has been entered yet; for example CanCreateAdjustment true with
                // AdjustmentQty 5 gives false.
                return !this.CanCreateAdjustment ? true : !this.AdjustmentQty.HasValue;
            }
        }

        #endregion

        #region Methods

        public void CheckAvaliableOnlyCreateNewPO()
        {
            // Fires only when creating a new PO is the single option left, so the user doesn't
            // have to pick it by hand.
            if (this.AvaliableOnlyCreateNewPO())
            {
                this.AllocationType = AllocationType.CreateNewPO;
            }
        }

        /// <summary>
        /// Apart from the two early exits, this method only switches flags on and never clears one
        /// that is already set.
        /// </summary>
        public void InitStatus()
        {
            // Service items cannot be allocated, so no action is offered for them.
            if (this.Model.ItemType == ItemType.Service)
            {
                this.AllocationType = AllocationType.Undefined;
                this.CanChooseAction = false;
                this.CanCreateAdjustment = false;

                return;
            }

            // A line with nothing ordered has nothing to allocate.
            if (this.QuantityOnAssemblyOrder == decimal.Zero)
            {
                this.AllocationType = AllocationType.Undefined;
                this.CanChooseAction = false;
                this.CanCreateAdjustment = false;

                return;
            }

            this.CanChooseAction = true;
            // On an open order the options are worked out from stock. On a closed order only the
            // option already saved in AllocationType is re-enabled.
            if (this.ParentViewModel.IsNotClosed)
            {
                this.CanSetNotReserved = true;
                // Non-inventory items can only be bought, so create new PO is preselected and the
                // stock checks below are skipped.
                if (this.Model.ItemType == ItemType.NonInventoryItem)
                {
                    this.AllocationType = AllocationType.CreateNewPO;
                    this.CanCreateNewPO = true;
                    return;
                }

                this.CanCreateNewPO = true;
                if (this.Model.ItemType.IsInventoryOrAssembly())
                {
                    this.CanCreateAdjustment = true;
                    if (this.Model.CanReserved)
                    {
                        this.CanReservePO = true;
                    }

                    // Without an increase, on hand plus allocated must cover the ordered quantity;
                    // for example 4 + 3 = 7 ≥ 6 allows it. With an increase, only the increase has
                    // to fit in on hand; for example 2 ≤ 4 allows it.
                    if (this.IncreasedQty == null ? this.QuantityOnHand + this.SummaryAllocated >= this.QuantityOnAssemblyOrder : this.IncreasedQty <= this.QuantityOnHand)
                    {
                        this.CanAutoAllocate = true;
                    }

                    if (this.Model.CanAllocateAndReserved)
                    {
                        this.CanAllocateAvailableAndReservePO = true;
                    }

                    // Something is reserved, but neither reserve option is permitted, so the view
                    // is told to show an error.
                    if (this.Model.QuantityReserved > decimal.Zero && !this.Model.CanReserved && !this.Model.CanAllocateAndReserved)
                    {
                        this.ShowErrorMessage = true;
                    }

                    if (!this.CanAutoAllocate)
                    {
                        // Partial allocation is offered when some stock exists but is not enough;
                        // for example 2 on hand + 1 allocated = 3 is above 0 but below 6.
                        if (this.IncreasedQty == null ? this.QuantityOnHand + this.SummaryAllocated > decimal.Zero : this.IncreasedQty > this.QuantityOnHand)
                        {
                            this.CanAllocateAvailableAndCreateNewPO = true;
                            return;
                        }

                    }
                }
            }
            else
            {
                this.CanCreateAdjustment = false;
                // Each check restores the flag that matches the allocation already chosen, so the
                // saved choice stays selectable.
                if (this.AllocationType == AllocationType.AutoAllocate)
                {
                    this.CanAutoAllocate = true;
                    return;
                }

                if (this.AllocationType == AllocationType.AllocateAvailableAndReservePO)
                {
                    this.CanAllocateAvailableAndReservePO = true;
                    return;
                }

                if (this.AllocationType == AllocationType.AllocateAvailableAndCreateNewPO)
                {
                    this.CanAllocateAvailableAndCreateNewPO = true;
                    return;
                }

                if (this.AllocationType == AllocationType.CreateNewPO)
                {
                    this.CanCreateNewPO = true;
                    return;
                }

                if (this.AllocationType == AllocationType.ReservePO)
                {
                    this.CanReservePO = true;
                    return;
                }
            }
        }

        private bool AvaliableOnlyCreateNewPO()
        {
            // True only while the order is open and create new PO is the one action still enabled.
            return !this.CanAutoAllocate && !this.CanAllocateAvailableAndReservePO && !this.CanAllocateAvailableAndCreateNewPO && this.CanCreateNewPO && !this.CanReservePO && this.ParentViewModel.IsNotClosed;
        }

        private bool CanCreateOrderAdjustment()
        {
            // Both the adjustment quantity and the target location are needed.
            return this.AdjustmentQty.HasValue && this.SelectedAdjustmentLocation != null;
        }

        #endregion
    }
}

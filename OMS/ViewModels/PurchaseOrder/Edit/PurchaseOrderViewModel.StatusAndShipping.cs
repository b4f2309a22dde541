/*
 * Presents a purchase order's status, bucket, sub-status, user task counts, shipping zone, truck
 * type and PDF/email options to the edit view. Most properties read and write straight through
 * Model via SetProperty, which raises change notifications and reports whether the value actually
 * changed. Setters such as TruckType, ShippingZone and Consignment mark IsChanged only on a real
 * change. Some setters trigger other steps: a status change refreshes the action statuses, the
 * acknowledgment flag re-validates the contact card and turns on prices in the email, and enabling
 * expenses on the PDF shows every non-empty expense.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.UserTask;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.View.Core;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel :
        BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
        IAddVendorItemsViewModel, IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<PurchaseOrderModel>
    {
        public PurchaseOrderStatus PurchaseOrderStatus {
            get => Model.Status;
            set {
                // UpdateActionsStatuses runs only when SetProperty reports a real change, so
                // assigning the current status again does not re-evaluate actions.
                if (SetProperty(() => PurchaseOrderStatus, Model, value))
                {
                    UpdateActionsStatuses();
                }
            }
        }

        /// <summary>
        /// Unlike TruckType or ShippingZone, the bucket, sub-status and task count setters raise
        /// notifications but leave IsChanged untouched.
        /// </summary>
        public PurchaseOrderBucket PurchaseOrderBucket
        {
            get => Model.PurchaseOrderBucket;
            set
            {
                SetProperty(() => PurchaseOrderBucket, Model, value);
            }
        }
        public PurchaseOrderSubStatus PurchaseOrderSubStatus {
            get => Model.SubStatus;
            set => SetProperty(() => PurchaseOrderSubStatus, Model, value);
        }

        public int OpenUserTasksCount {
            get => Model.OpenUserTasksCount;
            set => SetProperty(() => OpenUserTasksCount, Model, value);
        }

        /// <summary>
        /// This has no setter and returns Model's list itself, so the list only changes through
        /// Model.
        /// </summary>
        public IList<UserTaskListItemModel> OpenUserTasks
        {
            get => Model.OpenUserTasks;
        }

        /// <summary>
        /// This is view-only state kept in a backing field rather than on Model.
        /// </summary>
        public bool IsOpenTasksWebPopupOpen
        {
            get => _isOpenTasksWebPopupOpen;
            set => SetProperty(() => IsOpenTasksWebPopupOpen, ref _isOpenTasksWebPopupOpen, value);
        }
        
        public int CompletedUserTasksCount {
            get => Model.CompletedUserTasksCount;
            set => SetProperty(() => CompletedUserTasksCount, Model, value);
        }

        public bool ServicePo
        {
            get
            {
                // The order counts as a service PO only when it has at least one non-empty item
                // and every non-empty item is a service item. For example, [service, empty row]
                // gives true, [service, non-service] gives false, and only empty rows gives false.
                // The Any guard is needed because All over an empty sequence would return true.
                if (OrderItems != null && OrderItems.Any(x => !x.IsEmptyItem))
                {
                    return OrderItems.Where(x => !x.IsEmptyItem).All(x => x.ServiceItem);
                }

                return false;
            }
        }

        public ObservableRangeCollection<NameDto> TruckTypes
        {
            get => _truckTypes;
            set => SetProperty(() => TruckTypes, ref _truckTypes, value);
        }

        public ObservableRangeCollection<NameDto> Zones
        {
            get => _zones;
            set => SetProperty(() => Zones, ref _zones, value);
        }

        public NameDto ShippingZone
        {
            get => Model.ShippingZone;
            set
            {
                if(SetProperty(() => ShippingZone, Model, value))
                {
                    // Choosing a zone marks it as manually set, and clearing it to null resets the
                    // flag to false.
                    Model.ShippingZoneManuallySet = value != null;
                    IsChanged = true;
                }

            }
        }

        /// <summary>
        /// The required check is turned off whenever NotRequireTruckType is true. It is validated
        /// within the "Info Tab" rule group.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(NotRequireTruckType), RuleGroup = "Info Tab")]
        public NameDto TruckType
        {
            get => Model.TruckType;
            set
            {
                if (SetProperty(() => TruckType, Model, value))
                {
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Read by the truck type and shipping date required rules: they are off while the order does not require them.
        /// </summary>
        public bool NotRequireTruckType => !Model.RequireTruckType;

        public bool NotRequireShippingDate => !Model.RequireShippingDate;

        public bool CanChangeShipTo
        {
            get => Model.CanChangeShipTo;
            // Unlike the other setters, this one writes straight to Model without SetProperty, so
            // it raises no change notification and does not mark IsChanged.
            set => Model.CanChangeShipTo = value;
        }

        public bool CanChangeTruckType
        {
            get => Model.CanChangeTruckType;
        }

        /// <summary>
        /// This flag is kept in a backing field of its own, apart from IsChanged and Model.
        /// </summary>
        public bool IsChangedNotesAndDescriptions
        {
            get => _isChangedNotesAndDescriptions;
            set => SetProperty(() => IsChangedNotesAndDescriptions, ref _isChangedNotesAndDescriptions, value);
        }

        public bool CanReceiveWithCreateInvoice
        {
            get => _canReceiveWithCreateInvoice;
            set => SetProperty(() => CanReceiveWithCreateInvoice, ref _canReceiveWithCreateInvoice, value);
        }

        public bool CanChangeExpectedDate => Model.CanChangeExpectedDate;

        public OrderDateModel ConfirmedDate
        {
            get => Model.ConfirmedDate;
            set
            {
                if (SetProperty(() => ConfirmedDate, Model, value))
                {
                    IsChanged = true;
                }
            }
        }

        public bool CanShowSaveAndProcess
        {
            // Save-and-process is offered only while the order is Pending.
            get => PurchaseOrderStatus == PurchaseOrderStatus.Pending;
        }

        public bool CanShowSaveOverride
        {
            // Save-override is offered in exactly these six statuses, and Pending is not among
            // them.
            get =>
                PurchaseOrderStatus == PurchaseOrderStatus.Active || PurchaseOrderStatus == PurchaseOrderStatus.Open ||
                PurchaseOrderStatus == PurchaseOrderStatus.AwaitingCost || PurchaseOrderStatus == PurchaseOrderStatus.AcceptingPayments ||
                PurchaseOrderStatus == PurchaseOrderStatus.Received || PurchaseOrderStatus == PurchaseOrderStatus.Invoiced;
        }

        public bool Consignment
        {
            get => Model.Consignment;
            set
            {
                if (SetProperty(() => Consignment, Model, value))
                {
                    IsChanged = true;
                }
            }
        }

        public bool RequireVendorAcknowledgment
        {
            get => Model.RequireVendorAcknowledgment;
            set
            {
                if (SetProperty(() => RequireVendorAcknowledgment, Model, value))
                {
                    // Validation of SelectedContactCard runs again right after this flag changes,
                    // so its errors reflect the new value.
                    Validate(() => SelectedContactCard);

                    // Turning acknowledgment on forces SendEmailWithPrices on through its own
                    // setter. Turning it off leaves SendEmailWithPrices as it was.
                    if (RequireVendorAcknowledgment)
                    {
                        SendEmailWithPrices = true;
                    }
                    
                    IsChanged = true;
                }
            }
        }

        public bool SendEmailWithPrices
        {
            get => Model.SendEmailWithPrices;
            set
            {
                if (SetProperty(() => SendEmailWithPrices, Model, value))
                {
                    IsChanged = true;
                }
            }
        }

        public bool DisplayOnPoPdfCustomerNameFromLinkedSo
        {
            get => Model.DisplayOnPoPdfCustomerNameFromLinkedSo;
            set
            {
                if (SetProperty(() => DisplayOnPoPdfCustomerNameFromLinkedSo, Model, value))
                {
                    IsChanged = true;
                }
            }
        }
        
        public bool DisplayExpensesOnPDF
        {
            get => Model.DisplayExpensesOnPDF;
            set
            {
                if (SetProperty(() => DisplayExpensesOnPDF, Model, value))
                {
                    // Only enabling the option changes the expenses, and then each one is shown.
                    // Disabling it leaves every expense's ShowOnPdf as it was, and this setter
                    // does not mark IsChanged.
                    if (value == true)
                    {
                        // Empty placeholder rows and expenses already shown are skipped. ToList
                        // takes a snapshot of the filtered expenses before the loop changes
                        // ShowOnPdf.
                        foreach (var expense  in Expenses.Where(x => !x.IsEmptyItem && !x.ShowOnPdf).ToList())
                        {
                            expense.ShowOnPdf = true;
                            RaisePropertyChanged(() => expense.ShowOnPdf);
                        }
                    }
                }
            }
        }
    }
}

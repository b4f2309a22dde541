/*
 * Holds a whole container load: number, vendor, shipper, dates, warehouse, ports, container,
 * booking and vessel data, status and sub-status, rows, purchase order rows, expenses, notes,
 * custom dictionaries and fields, bin assignments, tag and attention data, and user task counts.
 * Properties marked with EmailShortcut are tied to an EmailShortcutType value for email templates;
 * unmarked ones such as CreatedDate, Total and Status have none. The constructor creates only the
 * Expenses list, so every other collection stays null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.CustomField;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.ContainerLoadTracking
{
    public class ContainerLoadTrackingModel : OMS.Models.Shared.Base.IdModel, IOrderNoteSource, IContainsCustomDictionary, IIdModel, IContainsCustomFields,
        IParentOrderItemCustomData, IDocumentUserTasksModel, IDocumentTagAttentionModel
    {
        /// <summary>
        /// Only Expenses starts as an empty list; Items, PoItems, Notes, CustomFields and the other
        /// collections stay null, so code reading them must check for null first.
        /// </summary>
        public ContainerLoadTrackingModel()
        {
            Expenses = new List<ContainerLoadTrackingExpenseModel>();
        }

        [EmailShortcut(EmailShortcutType.Number)]
        public string Number { get; set; }
        [EmailShortcut(EmailShortcutType.VendorName)]
        public VendorListDto Vendor { get; set; }
        [EmailShortcut(EmailShortcutType.ShipperName)]
        public VendorListDto Shipper { get; set; }
        /// <summary>
        /// Unlike the three dates below, the created date carries no email shortcut.
        /// </summary>
        public DateTime? CreatedDate { get; set; }
        [EmailShortcut(EmailShortcutType.EstimateDepartureDate)]
        public DateTime? EstimateDepartureDate { get; set; }
        [EmailShortcut(EmailShortcutType.VesselArriveDate)]
        public DateTime? VesselArriveDate { get; set; }
        [EmailShortcut(EmailShortcutType.SchedDeliveryDate)]
        public DateTime? ScheduledDeliveryDate { get; set; }
        [EmailShortcut(EmailShortcutType.Warehouse)]
        public WarehouseDto Warehouse { get; set; }
        public decimal? Total { get; set; }
        public ContainerLoadOrderStatus Status { get; set; }
        public ContainerLoadOrderSubStatus SubStatus { get; set; }
        public string Barcode { get; set; }
        [EmailShortcut(EmailShortcutType.ShipmentExportPort)]
        public ShipmentPortDto ShipmentExportPort { get; set; }
        [EmailShortcut(EmailShortcutType.ShipmentImportPort)]
        public ShipmentPortDto ShipmentImportPort { get; set; }
        [EmailShortcut(EmailShortcutType.ShipmentContainer)]
        public NameDescriptionDto ShipmentContainer { get; set; }
        [EmailShortcut(EmailShortcutType.BookingNumber)]
        public string Booking { get; set; }
        [EmailShortcut(EmailShortcutType.ContainerNumber)]
        public string ContainerNumber { get; set; }
        [EmailShortcut(EmailShortcutType.VesselNumber)]
        public string VesselNumber { get; set; }

        /// <summary>
        /// The container numbers the load had before its last change, cleared before each save.
        /// </summary>
        public string PreviousContainersNumbers { get; set; }
        
        public bool CanDelete { get; set; }
        public bool ApprovedArrivedStatus { get; set; }
        public bool ApprovedDepartedStatus { get; set; }
        public bool NeedToSaveItems { get; set; }
        public bool AutoReceive { get; set; }

        /// <summary>
        /// Load rows live here, while PoItems below holds the purchase order rows as a separate
        /// list of another type.
        /// </summary>
        public IList<ContainerLoadTrackingItemModel> Items { get; set; }
        public string PurchaseOrderFullTitle { get; set; }
        public string ContainerShortTitle { get; set; }
        public string CenterStatus { get; set; }
        public IList<long> PurchaseOrderIds { get; set; }
        /// <summary>
        /// This id and the ShippingContainerSizeCategory NameDto below are set on their own;
        /// nothing in this class keeps them in step.
        /// </summary>
        public long? ShippingContainerSizeCategoryId { get; set; }
        /// <summary>
        /// The shipping container size category of the load.
        /// </summary>
        public NameDto ShippingContainerSizeCategory { get; set; }
        /// <summary>
        /// Whether bins are assigned without regard to the shipping container size.
        /// </summary>
        public bool IgnoreShippingContainerSizeInBin { get; set; }
        /// <summary>
        /// The scale container the load is weighed in.
        /// </summary>
        public NameDto ScaleContainer { get; set; }
        /// <summary>
        /// The warehouse bins the load's lots are put in.
        /// </summary>
        public IList<BaseItemLotWarehouseBinAssignModel> WarehouseBinAssigns { get; set; }
        public IList<ContainerLoadTrackingPurchaseOrderItemModel> PoItems { get; set; }
        public IList<CustomValuesEntityModel> CustomValuesEntities { get; set; }
        public IList<ContainerLoadTrackingExpenseModel> Expenses { get; set; }
        public ObservableCollection<OrderNoteModel> Notes { get; set; }
        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
        public IList<CustomFieldValueModel> CustomFields { get; set; }

        public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

        public VesselDataModel VesselData { get; set; }

        public bool IsDeleted { get; set; }

        [EmailShortcut(EmailShortcutType.UserName)]
        public string UserName { get; set; }
        [EmailShortcut(EmailShortcutType.UserEmail)]
        public string UserEmail { get; set; }
        /// <summary>
        /// Exposed to templates through the CompanyName shortcut even though the property name ends
        /// in Settings.
        /// </summary>
        [EmailShortcut(EmailShortcutType.CompanyName)]
        public string CompanyNameSettings { get; set; }

        /// <summary>
        /// Tag and attention-needed data is kept as flat fields here, whereas the row and expense
        /// models carry the reason as one AttentionNeededReasonDto.
        /// </summary>
        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
        public string TagHighlightColor { get; set; }
        public long? AttentionNeededReasonId { get; set; }
        public string AttentionNeededReasonName { get; set; }
        public string AttentionNeededReasonDescription { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }

        /// <summary>
        /// The open count is stored on its own and is not computed from OpenUserTasks, so the two
        /// can disagree if only one is set.
        /// </summary>
        public int OpenUserTasksCount { get; set; }

        public IList<Domain.Models.UserTask.UserTaskListItemModel> OpenUserTasks { get; set; }

        /// <summary>
        /// Like the open count, this is a stored number; no list of completed tasks is kept on the
        /// model.
        /// </summary>
        public int CompletedUserTasksCount { get; set; }
    }
}

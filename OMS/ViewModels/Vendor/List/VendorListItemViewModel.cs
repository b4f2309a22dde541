/*
 * A vendor row for list views, holding its name, contacts, billing address, balance, payment term
 * and flags in plain properties that raise no change notification. Sync status and last-sync date
 * are read-only on the class. They can be written only through ISyncEntityViewModel, and each such
 * write raises a change notification so bound views refresh.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.PaymentTerm;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Domain.Base.Interfaces;

namespace OMS.ViewModels.Vendor.List
{
    public class VendorListItemViewModel: NotificationObject, IBaseListItemModel, ISyncEntityViewModel
    {
        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;

        public long? Id { get; set; }
        /// <summary>
        /// Fixed to Vendor for every instance; there is no setter.
        /// </summary>
        public BusinessObjectType BusinessObjectType { get {return BusinessObjectType.Vendor; } }
        public EntitySyncStatus SyncStatus { get => _syncStatus; }
        /// <summary>
        /// Explicit interface setter: code that holds the class type cannot change the status,
        /// while the interface setter notifies on the public SyncStatus name that views bind to.
        /// </summary>
        EntitySyncStatus ISyncEntityViewModel.SyncStatus { get => _syncStatus; set { _syncStatus = value; RaisePropertyChanged(() => SyncStatus); } }
        public DateTime? LastSyncDate { get => _lastSyncDate;  }
        DateTime? ISyncEntityViewModel.LastSyncDate { get => _lastSyncDate; set { _lastSyncDate = value; RaisePropertyChanged(() => LastSyncDate); } }

        public string Name { get; set; }
        public PaymentTermDto PaymentTerm { get; set; }
        /// <summary>
        /// Null when no PaymentTerm is set; no notification is raised when PaymentTerm is replaced.
        /// </summary>
        public string PaymentTermsType => PaymentTerm?.Name;
        public string Email { get; set; }
        public decimal Balance { get; set; }
        public string Phone { get; set; }
        public string MobilePhone { get; set; }
        public string BillingAddress { get; set; }
        public string BillingAddressCountry { get; set; }
        public string BillingAddressState { get; set; }
        public string BillingAddressCity { get; set; }
        public string BillingAddressStreet { get; set; }
        public string BillingAddressZip { get; set; }
        public string BillingAddressNote { get; set; }
        public bool Consignment { get; set; }
        public string Website { get; set; }
        public bool IsInactive { get; set; }
        public VendorSettingsInPdf UseVendorMainSettingsInPdf { get; set; }
        public bool DisplayCustomerNameOnPurchaseOrderNote { get; set; }
    }
}

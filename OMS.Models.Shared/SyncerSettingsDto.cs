/*
 * Settings a sync process reads: app identity, access and direction flags, timing limits, date
 * bounds, SMTP settings, notification subjects and templates, and name-matching switches. Every
 * member is a plain get/set auto-property. An unset field keeps its CLR default: false, zero,
 * null, TimeSpan.Zero or DateTime.MinValue.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    public class SyncerSettingsDto
    {        
        public string AppName { get; set; }
        public string ProductVersion { get; set; }
        
        public string AppId { get; set; }
        public Guid SubscriberId { get; set; }
        public string RegKey { get; set; }
        /// <summary>
        /// The SDK version is split into two short parts, major and minor.
        /// </summary>
        public short SdkMajorVer { get; set; }
        public short SdkMinorVer { get; set; }
        public bool QbAccessGranted { get; set; }
        public bool InitialSync { get; set; }
        public bool EnableCoaCycleObservation { get; set; }
        public bool QbToRemoteOnly { get; set; }
        public bool SkipDatesCheck { get; set; }
        /// <summary>
        /// Plain int counts and limits with no default set here, so each is zero when not assigned.
        /// </summary>
        public int MinSyncIntervalInHours { get; set; }
        public bool ForceQbToRemote { get; set; }
        public bool ForceRemoteToQb { get; set; }
        public bool SupportMultiCustomerShipTo { get; set; }
        public int MaxConsecutiveFailuresBeforeDown { get; set; }
        public int MaxSessionsBeforeRecycle { get; set; }
        public int MaxSessionMgrAgeMinutes { get; set; }
        public bool RunStepByStepProcessMode { get; set; }
        /// <summary>
        /// Intervals are TimeSpan values, TimeSpan.Zero when not assigned.
        /// </summary>
        public TimeSpan BalancerInterval { get; set; }
        public TimeSpan UpdateCheckInterval { get; set; }
        public string ServerTimeZone { get; set; }
        public SyncerPriorityType PriorityType { get; set; }
        /// <summary>
        /// SyncFrom and the per-order-type from-dates below are non-nullable, so they always hold a
        /// date, DateTime.MinValue if never assigned.
        /// </summary>
        public DateTime SyncFrom { get; set; }
        public string ManagerEmail { get; set; }
        public string OutboundEmail { get; set; }
        public string SmtpServer { get; set; }
        public string SmtpUsername { get; set; }
        public string SmtpPassword { get; set; }
        public int SmtpPort { get; set; }
        public bool SmtpUseSsl { get; set; }
        /// <summary>
        /// Each of these four subjects has a template property with the same prefix further down,
        /// such as UomMissingEmailTemplate.
        /// </summary>
        public string UomMissingEmailSubject { get; set; }
        public string FeatureNotEnabledEmailSubject { get; set; }
        public string QbSyncFreezesEmailSubject { get; set; }
        public string MainExceptionEmailSubject { get; set; }
        public DateTime SalesOrderSyncFrom { get; set; }
        public DateTime SalesReceiptSyncFrom { get; set; }
        public DateTime PurchaseOrderSyncFrom { get; set; }
        public int PaymentConsistencyLimit { get; set; }
        public bool CustomerForceQbToRemote { get; set; }
        public string UomMissingEmailTemplate { get; set; }
        public string FeatureNotEnabledEmailTemplate { get; set; }
        public string QbSyncFreezesEmailTemplate { get; set; }
        public string MainExceptionEmailTemplate { get; set; }
        /// <summary>
        /// SyncTo and SyncToStepByStepMode are nullable, unlike the from-dates, so they can be left
        /// unset.
        /// </summary>
        public DateTime? SyncTo { get; set; }
        public DateTime? SyncToStepByStepMode { get; set; }
        public bool RemoteToQbOnly { get; set; }
        /// <summary>
        /// Two sets of name-matching flags follow, one without and one with the OMS prefix, each
        /// covering customer, vendor and item.
        /// </summary>
        public bool MatchCustomerByName { get; set; }
        public bool MatchVendorByName { get; set; }
        public bool MatchItemByName { get; set; }
        public bool QBSyncBlockAfterReconcile { get; set; }
        public bool MatchOMSCustomerByName { get; set; }
        public bool MatchOMSVendorByName { get; set; }
        public bool MatchOMSItemByName { get; set; }
        public bool SyncByReplaceSyncItemId { get; set; }
        public bool SyncTypeAddOnly { get; set; }
        public bool CustomerQbToRemoteOnly { get; set; }
        public bool VendorRemoteToQbOnly { get; set; }
        public bool SyncByOrderDate { get; set; }
        public int QBReportNeedResyncLatencyInMinutes { get; set; }
        public bool AllowCustomerShipAddressesSyncQbToRemote { get; set; }
    }
}

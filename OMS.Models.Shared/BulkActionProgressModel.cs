using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    /// <summary>
    /// Progress record for a bulk background job; Completed and Broken counts are parts of
    /// AllTransactionCount.
    /// </summary>
    public class BulkActionProgressModel
    {
        public Guid ActionIdentifier { get; set; }
        public Guid LinkedActionIdentifier { get; set; }
        public long? OrderId { get; set; }
        public BusinessObjectType OrderType { get; set; }
        public BulkBackgroundActionType BulkActionType { get; set; }
        public BulkBackgroundActionStatus Status { get; set; }
        public long AllTransactionCount { get; set; }
        public long CompletedTransactionCount { get; set; }
        public long BrokenTransactionCount { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsActive { get; set; }
        public string AdditionalInfo { get; set; }
        public string ResultJson { get; set; }
        public DateTime? UpdateDate { get; set; }
        public DateTime? CreateDate { get; set; }

        /// <summary>Ids of the orders the action skipped.</summary>
        public IList<long> SkippedOrders { get; set; }

        public bool Canceled => Status == BulkBackgroundActionStatus.Canceled;

        /// <summary>The action has finished, either completed or cancelled.</summary>
        public bool Ended => IsCompleted || Canceled;

        /// <summary>
        /// The error text a screen shows for the action (e.g. the rows it could not create).
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The text a screen shows for the action (e.g. "Creating Dimension").
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// The action completed, was not cancelled and broke no transaction.
        /// </summary>
        public bool Success => IsCompleted && !Canceled && BrokenTransactionCount == 0;

        /// <summary>
        /// The user asked to stop the action (a cancel or force exit was requested).
        /// </summary>
        public bool IsCancelActionFileRequestSent => Canceled || Status == BulkBackgroundActionStatus.ForceExit;

        /// <summary>
        /// The form (command) the entry belongs to.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// The record the entry created or updated, and its name.
        /// </summary>
        public long? ModelId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The lines the action could not process, with their field errors.
        /// </summary>
        public IList<BulkActionErrorModel> Errors { get; set; }

        public bool HasErrors => Errors?.Count > 0;
    }
}

/*
 * A sync exception for an entity or order: QbId, message, detail, mode and error code, with
 * resolution flag, status, occurrence count and dates.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared
{
    public class SyncLogExceptionDto : BaseDto
    {        
        public long? OrderId { get; set; }
        public string QbId { get; set; }
        public string Exception { get; set; }        
        public string Detail { get; set; }        
        public string SyncMode { get; set; }        
        public int ErrorCode { get; set; }        
        public bool IsResolved { get; set; }        
        public int ExceptionCount { get; set; }        
        /// <summary>
        /// EntityType and ItemType are nullable, so either may be absent while the other fields
        /// keep their defaults.
        /// </summary>
        public BusinessObjectType? EntityType { get; set; }        
        public SyncLogExceptionStatus Status { get; set; }        
        /// <summary>
        /// CreateDate always holds a value, while UpdateDate stays null until set.
        /// </summary>
        public System.DateTime CreateDate { get; set; }        
        public System.DateTime? UpdateDate { get; set; }        
        public SendType SendType { get; set; }        
        public string Number { get; set; }        
        public string DisplayName { get; set; }        
        public ItemType? ItemType { get; set; }
        public RefundType CheckType { get; set; }

    }
}

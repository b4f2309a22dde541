/*
 * One link between an email and a business object, with display data: target name, attach time,
 * customer or vendor, document date, total, plus task status and due date. Customer, vendor and
 * task fields are nullable, so any of them may be absent.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Outlook
{
    public class EmailLinkageDto
    {
        public long EmailId { get; set; }
        public BusinessObjectType TargetType { get; set; }
        public long TargetId { get; set; }
        public string TargetName { get; set; }
        public DateTime? AttachedAt { get; set; }
        public int MatchKind { get; set; }
        public long? CustomerId { get; set; }
        public string CustomerName { get; set; }
        public long? VendorId { get; set; }
        public string VendorName { get; set; }
        public DateTime? DocumentDate { get; set; }
        public decimal? Total { get; set; }
        public int? TaskStatus { get; set; }
        public DateTime? TaskDueDate { get; set; }
    }
}

/*
 * An SMS with recipient and body, optional entity links by long id, Guid or type, an optional
 * schedule date and a ready-to-send flag.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    public class SmsModel
    {
        public string To { get; set; }
        public string Body { get; set; }
        public long? EntityId { get; set; }
        public Guid? EntityUid { get; set; }
        public BusinessObjectType? EntityType { get; set; }
        public DateTime? ScheduleDate { get; set; }
        public bool ReadyToSend { get; set; }
    }
}

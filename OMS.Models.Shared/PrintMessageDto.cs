/*
 * A print request for one station: report type, optional subtype, a parameter string and a copy
 * count that is 1 when not set.
 */
using System;
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared
{
    public class PrintMessageDto
    {
        public Guid? Id { get; set; }
        public Guid PrintStationId { get; set; }
        public ReportTypes ReportType { get; set; }
        public int? ReportSubType { get; set; }
        public string PrintParams { get; set; }
        public int NumberOfCopies { get; set; } = 1;
    }
}

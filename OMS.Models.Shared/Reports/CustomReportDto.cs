/*
 * Describes a saved custom report, on top of BaseDto: name, optional description, report type, an
 * integer sub-type and an optional file id.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared.Reports
{
    public class CustomReportDto : BaseDto
    {
        public string Name { get; set; } = null!;
        public string? Description { get; set; }

        public ReportTypes ReportType { get; set; }

        /// <summary>
        /// Stored as a raw int; CustomReportDtoEx reinterprets it as a typed enum.
        /// </summary>
        public int? ReportSubType { get; set; }

        public long? FileId { get; set; }
    }
}

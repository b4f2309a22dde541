/*
 * Carries a print station's report on one print job: whether it succeeded and, if not, the error
 * text.
 */
using System;
namespace OMS.Models.Shared
{
    public class AckPrintJobModel
    {
        public Guid JobId { get; set; }
        public Guid PrintStationId { get; set; }
        public bool Success { get; set; }
        public string Error { get; set; }
    }
}

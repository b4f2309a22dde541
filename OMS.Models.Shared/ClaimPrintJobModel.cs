/*
 * Names the print job a print station claims, both by Guid.
 */
using System;

namespace OMS.Models.Shared
{
    public class ClaimPrintJobModel
    {
        public Guid JobId { get; set; }
        public Guid PrintStationId { get; set; }
    }
}

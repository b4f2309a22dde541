/*
 * One print job for a station, wrapping a PrintMessageDto with creator, creation time and status.
 * AckedAt is nullable and stays null until assigned, and Error holds optional text.
 */
using System;

namespace OMS.Models.Shared
{
    public class PrintStationJobDto
    {
        public Guid JobId { get; set; }
        public Guid PrintStationId { get; set; }
        public PrintMessageDto Message { get; set; }
        public long? CreatedByUserId { get; set; }

        public DateTime CreatedAt { get; set; }
        public PrintStationJobStatus Status { get; set; }

        public DateTime? AckedAt { get; set; }
        public string Error { get; set; }
    }
}

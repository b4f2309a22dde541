/*
 * Pairs a serial number with the scan log that recorded it, if there is one.
 */
namespace OMS.Models.Shared.ScanLogHistory
{
    public class SerialNumberLogDto
    {
        public long? LogId { get; set; }
        public string SerialNumber { get; set; }
    }
}

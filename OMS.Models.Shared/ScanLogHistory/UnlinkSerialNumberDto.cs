/*
 * Names a serial number to unlink.
 */
namespace OMS.Models.Shared.ScanLogHistory
{
    public class UnlinkSerialNumberDto
    {
        public string SerialNumber { get; set; }
    }
}

// Stand-in for PaymentEngine.xTransaction.Request of the card terminal SDK (PaymentEngine.dll), a device
// library not in this repository. Holds only the members OMS.Managers' CardknoxDevicePaymentService sets
// and calls by reflection; with no terminal to talk to, ProcessOutOfScope answers with an error response.
namespace PaymentEngine.xTransaction
{
    public class Request
    {
        public string xKey { get; set; }
        public string xVersion { get; set; }
        public string xSoftwareName { get; set; }
        public string xSoftwareVersion { get; set; }
        public string xCommand { get; set; }
        public decimal xAmount { get; set; }
        public string xDescription { get; set; }
        public string xBillCompany { get; set; }
        public string xBillPhone { get; set; }
        public string xEmail { get; set; }
        public string xInvoice { get; set; }
        public bool xAllowDuplicate { get; set; }
        public int Form_Timeout { get; set; }
        public bool EnableMultipleKeys { get; set; }
        public bool KeepTopMost { get; set; }
        public bool EnableDeviceInsertSwipeTap { get; set; }

        private string _deviceName;
        private string _deviceAddress;

        /// <summary>A terminal reached over the network.</summary>
        public void Device_Set(string deviceName, string ip, string port)
        {
            _deviceName = deviceName;
            _deviceAddress = $"{ip}:{port}";
        }

        /// <summary>A terminal on a serial port.</summary>
        public void Device_Set(string deviceName, string portName, string baudRate, string parity, string dataBits)
        {
            _deviceName = deviceName;
            _deviceAddress = $"{portName},{baudRate},{parity},{dataBits}";
        }

        public Response ProcessOutOfScope()
        {
            return new Response
            {
                xResult = "E",
                xError = $"No payment terminal SDK is installed; '{_deviceName}' at {_deviceAddress} cannot be reached."
            };
        }
    }
}

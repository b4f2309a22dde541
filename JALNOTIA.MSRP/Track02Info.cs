using System;

namespace JALNOTIA.MSRP
{
    public class Track02Info
    {
        public string Raw { get; set; }
        public string PAN { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string ServiceCode { get; set; }
    }
}

/*
 * Plain address holder whose fields are all unvalidated strings: name, country, three address
 * lines, state, city, zip, two phones and notes.
 */
using System;

namespace OMS.Models.Shared.OrderAddress
{
    /// <summary>
    /// Marked serializable so runtime serializers that check this flag can copy the type.
    /// </summary>
    [Serializable]
    public class ClipboardAddressDto
    {
        public string Name { get; set; }
        public string Country { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string Notes { get; set; }
    }
}

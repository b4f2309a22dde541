using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Pallet
{
    /// <summary>
    /// The delivery address of a pallet, split into the parts its address label prints.
    /// </summary>
    public class PalletAddressDto : BaseDto
    {
        public string Name { get; set; }
        public string CountryName { get; set; }
        public string City { get; set; }
        public string StreetName { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string PostCode { get; set; }
        public string BuildCorpus { get; set; }
        public string SubDivisionName { get; set; }
        public string SubBuildingPart { get; set; }
        public string Unit { get; set; }
    }
}

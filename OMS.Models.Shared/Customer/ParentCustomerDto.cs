/*
 * A parent customer entry with hierarchy fields, credit limit and tax data. Tax data is carried
 * both as ids and as full DTOs, and nothing here keeps each id in step with its DTO.
 */
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer
{
    public class ParentCustomerDto : NameDto
    {
        public string BillingAddress { get; set; }
        public string MainPhone { get; set; }
        public int Level { get; set; }
        public long? RootId { get; set; }
        public long? ParentId { get; set; }
        public string DisplayName { get; set; }
        public string Ids { get; set; }
        public decimal? CreditLimit { get; set; }
        public bool IsParent { get; set; }
        public long? TaxItemId { get; set; }
        public TaxItemDto TaxItem { get; set; }
        public long? TaxCodeId { get; set; }
        public TaxCodeDto TaxCode { get; set; }
        public string TaxId { get; set; }
    }
}

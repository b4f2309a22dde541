/*
 * A compact view of a customer for lists, lookups and quick-save results. It holds identity,
 * contact, hierarchy, address, shipping and document settings, plus an optional
 * CustomerListAdditionalInfoDto. MapFromCustomerDto builds one from a full CustomerDto, and IsNew
 * tells whether the customer has an id yet.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer
{
    public class CustomerShortDto : NameDto
    {
        public long? CustomerTypeId { get; set; }
        public string CustomerType { get; set; }
        public string MainPhone { get; set; }
        public string HomePhone { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string BillingAddress { get; set; }
        public int Level { get; set; }
        public long? ParentId { get; set; }
        public long? RootId { get; set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// Whether the customer's ship-to addresses come from its own address list.
        /// </summary>
        public bool? UseCustomerAddresses { get; set; }

        public string CompanyName { get; set; }
        public bool IsParent { get; set; }
        public bool IsInactive { get; set; }

        /// <summary>
        /// Returns null for a null input. Otherwise it copies only the listed members, taking Name
        /// from CustomerName. Every other property, such as CustomerType, FirstName, AdditionalInfo
        /// or Shipping, keeps its default, so code that needs those must set them after mapping.
        /// </summary>
        public static CustomerShortDto MapFromCustomerDto(CustomerDto dto)
        {
            return dto == null ? null : new CustomerShortDto
            {
                Id = dto.Id,
                Name = dto.CustomerName,
                MainPhone = dto.MainPhone,
                BillingAddress = dto.BillingAddress,
                Level = dto.Level,
                ParentId = dto.ParentId,
                RootId = dto.RootId,
                DisplayName = dto.DisplayName,
                CompanyName = dto.CompanyName,
                IsParent = dto.IsParent,
                IsInactive = dto.IsInactive
            };
        }

	    public bool Locked { get; set; }

		/// <summary>
		/// MapFromCustomerDto leaves this null, so readers must handle a missing value.
		/// </summary>
		public CustomerListAdditionalInfoDto AdditionalInfo { get; set; }
		
		/// <summary>
        /// 0 - max, 1 - min
        /// </summary>
        public int? CompanySize { get; set; }
        public CustomerSettingsInPdf UseCustomerMainSettingsInPdf { get; set; }
        public bool IsAnonymous { get; set; }
        public bool RequiredCustomerNote { get; set; }
        public bool RequireCustomerPo { get; set; }
        /// <summary>
        /// Contacts whose e-mail addresses receive documents sent to this customer.
        /// </summary>
        public IList<CustomerContactCardShortDto> SendingEmails { get; set; }

        public string FullCode { get; set; }
        public int? RestrictionDaysAfterOrderDate { get; set; }

        /// <summary>
        /// The e-mail template types the customer's documents may be sent with.
        /// </summary>
        public IList<EmailTemplateType> SuitableTemplateTypes { get; set; }
        public bool HasStorageLocations { get; set; }
        /// <summary>
        /// ShippingCarrier holds just an id and name, while Shipping holds the fuller shipping
        /// data. Nothing keeps the two in step.
        /// </summary>
        public NameDto ShippingCarrier { get; set; }
        public CustomerShippingDto Shipping { get; set; }
        public bool FreeShipping { get; set; }
        public bool IsRegularCustomer { get; set; }

        /// <summary>
        /// A customer that has not been saved yet has no id.
        /// </summary>
        public bool IsNew() => Id == null;
    }
}

/*
 * Request shapes for saving a customer. CustomerSaveBaseModel carries the customer, its payment
 * settings and the ids of addresses to delete. CustomerSaveModel adds contact groups and cards,
 * credit cards, ACH accounts, linked items, shipping schedule settings and order payment term
 * rules. Removals travel as id lists next to the collections being saved.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Customer.ContactCards;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.OrderPaymentTerm;

namespace OMS.Models.Shared.Customer
{
    public class CustomerSaveBaseModel
    {
        public CustomerEditDto Customer { get; set; }
        public CustomerPaymentSettingDto PaymentSetting { get; set; }
        public List<long> DeletedAddressIds { get; set; }
    }

    public class CustomerSaveModel : CustomerSaveBaseModel
    {
        public List<CustomerContactGroupDto> ContactGroups { get; set; }
        public List<CustomerContactCardDto> ContactCards { get; set; }
        public List<CustomerCreditCardDto> CreditCards { get; set; }
        public IList<CustomerAchAccountModel> AchAccounts { get; set; }
        public IList<CustomerContactCardEmailSettingDto> ContactCardEmailSettings { get; set; }
        /// <summary>
        /// Items to unassign can be given as explicit ids or through UnassignItemsFilter. How the
        /// two combine is decided by whoever handles the save.
        /// </summary>
        public IList<long> UnassignedItems { get; set; }
        public CustomerLinkedItemsFilter UnassignItemsFilter { get; set; }
        public IList<CustomerLinkedItemDto> LinkedItems { get; set; }
        public ShippingScheduleZoneSettingsDto ShippingScheduleSettings { get; set; }
        public IList<OrderPaymentTermRuleDto> OrderPaymentTermRules { get; set; }

        public IList<long> AchAccountIdsToRemove { get; set; }
    }
}

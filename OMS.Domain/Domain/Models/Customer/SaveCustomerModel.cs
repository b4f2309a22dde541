/*
 * Gathers everything saved for one customer into a single payload: base information, payment
 * settings, contact groups, cards and their email settings, addresses to delete, credit cards, ACH
 * accounts, linked items, number generation overrides, shipping schedule zones and payment term
 * rules.
 */
using System.Collections.Generic;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.Settings;

namespace OMS.Domain.Models.Customer
{
    public class SaveCustomerModel
    {
        public CustomerEditModel CustomerBaseInformation { get; set; }
        public CustomerPaymentSettingModel PaymentSetting { get; set; }
        public List<CustomerContactGroupModel> ContactGroups { get; set; }
        public List<CustomerContactCardModel> ContactCards { get; set; }
        public List<CustomerContactCardEmailSettingModel> CustomerContactCardEmailSettings { get; set; }
        /// <summary>
        /// Addresses to remove are sent as ids only, not as full models.
        /// </summary>
        public List<long> DeletedAddressesIdList { get; set; }
        public List<CustomerCreditCardModel> CreditCards { get; set; }
        public IList<CustomerAchAccountModel> AchAccounts { get; set; }
        public CustomerLinkedItemsSaveModel CustomerLinkedItems { get; set; }
        public bool OverrideNumberGenerationSettings { get; set; }
        public IList<NumberGenerationSettingDto> NumberGenerationSettings { get; set; }
        public ShippingScheduleZoneSettingsDto ShippingScheduleSettings { get; set; }

        /// <summary>
        /// ACH accounts to remove travel as ids, separate from the AchAccounts list that is saved.
        /// </summary>
        public IList<long> AchAccountIdsToRemove { get; set; }
        public IList<OrderPaymentTermRuleDto> OrderPaymentTermRules { get; set; }
    }

}

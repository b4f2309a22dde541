/*
 * Editable fields of a project, extending NameDto with customer details, snooze date, flag, money
 * figures, assigned user ids, workspace, emails, note, type, lead, address, contact cards and
 * sales representative.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContactCard;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Project
{
    public class SaveProjectContract : NameDto
    {
        /// <summary>
        /// UserIds starts empty, so a contract built in code does not carry a null list.
        /// </summary>
        public SaveProjectContract()
        {
            UserIds = new List<long>();
        }

        public long? CustomerId { get; set; }
        public DateTime? PostponedUntilDate { get; set; }
        public bool Flag { get; set; }
        public decimal? Cost { get; set; }
        public decimal? Price { get; set; }
        public decimal? NetAmount { get; set; }
        public IList<long> UserIds { get; set; }
        public long WorkspaceId { get; set; }
        /// <summary>
        /// Emails is plain text here, while ProjectDto receives them as JSON in EmailsJson and
        /// joins them with ';' in Parse.
        /// </summary>
        public string Emails { get; set; }
        public string CustomerName { get; set; }
        public string PhoneNumber { get; set; }
        public string CustomerEmail { get; set; }
        public string Note { get; set; }
        public long? ProjectTypeId { get; set; }
        public string PhoneNumberExtension { get; set; }
        public Guid? LeadId { get; set; }
        public OrderAddressDto Address { get; set; }
        public IList<ContactCardContract> ContactCards { get; set; }
        /// <summary>
        /// Plain flag passed along with the other fields; nothing in this class reads it.
        /// </summary>
        public bool ForceUpdateCustomer { get; set; }
        public long? SalesRepresentativeId { get; set; }
    }
}

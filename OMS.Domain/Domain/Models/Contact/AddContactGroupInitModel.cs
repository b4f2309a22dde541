/*
 * Starting data for adding a contact group: a name and reserved names.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.Contact
{
    public class AddContactGroupInitModel
    {
        public string Name { get; set; }
        public IList<string> ReservedNames { get; set; }
    }
}

/*
 * Customer type on NameDto with an optional parent id, a level, a display name and an IsParent
 * flag.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Customer
{
    public class CustomerTypeDto : NameDto
    {
        public long? ParentId { get; set; }
        public int Level { get; set; }
        public string DisplayName { get; set; }
        public bool IsParent { get; set; }
    }
}

/*
 * Id and name list item with a business object type, display text and value equality. Items that
 * have an Id are equal when Id, type and name all match, while items without an Id fall back to
 * reference identity.
 */
using Newtonsoft.Json;
using OMS.Shared.Common.Comparer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using System;

namespace OMS.Models.Shared.Base
{
    public class NameDto : BaseDto, IBaseListItemModel, INameModel, ISearchComparable
    {
        public NameDto() { }
        public NameDto(long? id, string name)
        {
            Id = id;
            Name = name;
        }
        public NameDto(long? id, string name, BusinessObjectType businessObjectType)
        {
            Id = id;
            Name = name;
            BusinessObjectType = businessObjectType;
        }

        public string Name { get; set; }
        public string ExtendedName { get; set; }
        public long? BusinessObjectId { get; set; }

        /// <summary>
        /// Excluded from Newtonsoft.Json output, so this value is lost on a serialize round trip.
        /// </summary>
        [JsonIgnore]
        public Guid? BusinessObjectUId { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }

        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Matches Name against a search text, ignoring case under the invariant culture. An empty
        /// search or an empty Name never matches, so "red" finds "Red" but "" finds nothing.
        /// </summary>
        public virtual bool Compare(string search)
        {
            if (string.IsNullOrEmpty(search) || string.IsNullOrEmpty(Name))
                return false;
            return Name.Equals(search, StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// With an Id, the hash adds up the type, Id and Name hashes, the same three fields Equals
        /// compares. Without an Id, it uses the reference hash.
        /// </summary>
        public override int GetHashCode()
        {
            if(!Id.HasValue) return base.GetHashCode();

            var hashCode = BusinessObjectType.GetHashCode();
            if (Id.HasValue)
                hashCode += Id.Value.GetHashCode();
            if (!string.IsNullOrEmpty(Name))
                hashCode += Name.GetHashCode();
            return hashCode;
        }
        /// <summary>
        /// Unlike Compare, the Name check here is exact and case-sensitive, so "Red" and "RED" with
        /// the same Id and type are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (Id == null) return base.Equals(obj);
            // The same instance counts as equal, before the field checks run.
            if (ReferenceEquals(obj, this)) return true;
            var m = obj as NameDto;
            return m != null && Id == m.Id && BusinessObjectType == m.BusinessObjectType && m.Name == Name;
        }
    }
}

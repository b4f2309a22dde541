/*
 * Pairs a numeric id with its business object type and compares by value, so it can serve as a
 * dictionary or set key.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Base
{
    public class IdTypeModel
    {
        public IdTypeModel() { }
        public IdTypeModel(long id, BusinessObjectType businessObjectType)
        {
            Id = id;
            BusinessObjectType = businessObjectType;
        }
        public long Id { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }
        /// <summary>
        /// Equal only to another IdTypeModel, or a subclass, with the same Id and type; null or any
        /// other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var m = obj as IdTypeModel;
            if (m == null)
                return false;
            return Id == m.Id && BusinessObjectType == m.BusinessObjectType;
        }
        /// <summary>
        /// Combining both hashes with XOR gives equal pairs equal hashes, as Equals requires.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ BusinessObjectType.GetHashCode();
        }
    }
}

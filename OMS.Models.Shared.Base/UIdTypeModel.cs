/*
 * Pairs a Guid with its business object type and compares by value, so it can serve as a
 * dictionary or set key.
 */
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Base
{
    public class UIdTypeModel
    {
        public UIdTypeModel() { }
        public UIdTypeModel(Guid uid, BusinessObjectType businessObjectType)
        {
            Uid = uid;
            BusinessObjectType = businessObjectType;
        }
        public Guid Uid { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }
        /// <summary>
        /// Equal only to another UIdTypeModel, or a subclass, with the same Uid and type; null or
        /// any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var m = obj as UIdTypeModel;
            if (m == null)
                return false;
            return Uid == m.Uid && BusinessObjectType == m.BusinessObjectType;
        }
        /// <summary>
        /// Combining both hashes with XOR gives equal pairs equal hashes, keeping the pair
        /// consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Uid.GetHashCode() ^ BusinessObjectType.GetHashCode();
        }
    }
}

using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Base
{
    /// <summary>
    /// Client-side id and name of a business record (a linked document, a group, a list choice).
    /// </summary>
    public class NameModel : IdModel, INameModel
    {
        public NameModel()
        {
        }

        /// <summary>
        /// Takes id, name, extended name and record type from the DTO.
        /// </summary>
        public NameModel(NameDto dto)
        {
            Id = dto.Id;
            Name = dto.Name;
            ExtendedName = dto.ExtendedName;
            BusinessObjectType = dto.BusinessObjectType;
        }

        public string Name { get; set; }
        public string ExtendedName { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

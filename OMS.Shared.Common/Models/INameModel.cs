/*
 * Named model with an id, a name, an extended name and the business object type it refers to.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Models;

public interface INameModel : IIdModel
{
    string Name { get; set; }
    string ExtendedName { get; set; }

    BusinessObjectType BusinessObjectType { get; set; }
}

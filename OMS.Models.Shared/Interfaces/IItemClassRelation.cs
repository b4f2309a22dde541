using OMS.Models.Shared.Base;

using System.Collections.Generic;

namespace OMS.Models.Shared.Interfaces;

/// <summary>
/// This uses a long Id. IItemClassUIdRelation is the Guid variant.
/// </summary>
public interface IItemClassRelation
{
    /// <summary>ClassId - depricated use ClassRelation
    /// </summary>
    long? Id { get; set; }

    /// <summary>Class
    /// </summary>
    List<NameDescriptionDto> ItemClasses { get; set; }
}

/*
 * Pairs a nullable long Id with a list of category name and description records.
 */
using System.Collections.Generic;

using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Interfaces;

public interface ICategoryRelation
{
    /// <summary>Class ID
    /// </summary>
    long? Id { get; set; }

    /// <summary>Classes
    /// </summary>
    List<NameDescriptionDto> Categories { get; set; }
}

using OMS.Models.Shared.Base;

using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Interfaces;
/// <summary>Classification


public interface ICategoryUIdRelation
{
    /// <summary>Class ID
    /// </summary>
    Guid? Id { get; set; }

    /// <summary>Classes
    /// </summary>
    List<NameDescriptionDto> Categories { get; set; }
}

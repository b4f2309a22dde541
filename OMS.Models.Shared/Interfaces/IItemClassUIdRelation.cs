using OMS.Models.Shared.Base;

using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Interfaces;
/// <summary>Classification


public interface IItemClassUIdRelation
{
    /// <summary>ClassId
    Guid? Id { get; set; }

    /// <summary>Class
    /// </summary>
    List<NameDescriptionDto> ItemClasses { get; set; }
}

/*
 * Same shape as IBrandRelation, but the brand Id is a nullable Guid instead of a long.
 */
using OMS.Models.Shared.Dictionaries.Brand;

using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Interfaces;
/// <summary>Brand


public interface IBrandUIdRelation
{
    Guid? Id { get; set; }

    /// <summary>Brands

    List<BrandDto> Brands { get; set; }
}

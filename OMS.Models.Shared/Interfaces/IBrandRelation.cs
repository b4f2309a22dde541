/*
 * Pairs a nullable long brand Id with a list of brand records.
 */
using System.Collections.Generic;

using OMS.Models.Shared.Dictionaries.Brand;

namespace OMS.Models.Shared.Interfaces;

public interface IBrandRelation
{
    /// <summary>Brand ID


    long? Id { get; set; }

    /// <summary>Brands

    List<BrandDto> Brands { get; set; }
}

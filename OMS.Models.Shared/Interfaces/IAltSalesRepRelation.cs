/*
 * Links a record by a nullable sales rep Id to a list of alternate sales representatives.
 */
using System.Collections.Generic;

using OMS.Models.Shared.Dictionaries.SaleRep;

namespace OMS.Models.Shared.Interfaces;

public interface IAltSalesRepRelation
{
    /// <summary>SalesRep ID


    long? Id { get; set; }

    /// <summary>ALT Sales Reps
    /// </summary>
    List<SalesRepresentativeDto> AltSalesReps { get; set; }
}

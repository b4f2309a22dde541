/*
 * The outcome of a catalog mutation: either success with the ids of any added lines, or a conflict
 * with a message. Both factories give a non-null id list.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Crm.OfferCatalog;

public class OfferCatalogMutationResult
{
    public bool Conflict { get; set; }
    public string Message { get; set; }
    public IList<long> AddedLineIds { get; set; }

    /// <summary>
    /// A null argument becomes an empty list, so Ok() with no ids still gives an empty
    /// AddedLineIds.
    /// </summary>
    public static OfferCatalogMutationResult Ok(IList<long> addedLineIds = null) =>
        new OfferCatalogMutationResult { Conflict = false, AddedLineIds = addedLineIds ?? new List<long>() };

    /// <summary>
    /// Message is set only here; Ok leaves it null.
    /// </summary>
    public static OfferCatalogMutationResult ConflictResult(string message) =>
        new OfferCatalogMutationResult { Conflict = true, Message = message, AddedLineIds = new List<long>() };
}

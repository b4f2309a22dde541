/*
 * Holds the stored state of one offer catalog: its status, optional brand, notes and when it was
 * last refreshed, plus audit fields.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Crm.Inventory;

namespace OMS.Models.Shared.Crm.OfferCatalog;

public class OfferCatalogDto : NameDto
{
    public OfferCatalogStatus Status { get; set; }
    public long? BrandId { get; set; }
    public string Notes { get; set; }
    public DateTime? LastRefreshedDate { get; set; }
    public string SelectedIncomingPoIds { get; set; }
    /// <summary>
    /// Creator and creation date are non-nullable, while the last-modified pair is nullable, so a
    /// catalog never changed after creation leaves those two null.
    /// </summary>
    public long CreatedBy { get; set; }
    public DateTime CreateDate { get; set; }
    public long? LastModifiedBy { get; set; }
    public DateTime? UpdateDate { get; set; }
}

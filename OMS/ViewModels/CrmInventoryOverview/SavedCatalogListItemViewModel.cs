/*
 * Wraps one saved offer catalog row for display in a list. Every property except Model reads
 * through to the OfferCatalogListItemDto in Model, so the view model holds no copy of the row
 * data. A second, separate class carries plain values for one catalog line in a quick view.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.Shared.Common.Enums.Crm.Inventory;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.CrmInventoryOverview
{
    public class SavedCatalogListItemViewModel : NotificationObject, IBaseListItemModel, IIdModel
    {
        /// <summary>
        /// Model must be assigned before any other property is read, because every accessor
        /// dereferences it without a null check.
        /// </summary>
        private OfferCatalogListItemDto _model;
        public OfferCatalogListItemDto Model
        {
            get => _model;
            set => _model = value;
        }

        /// <summary>
        /// Id is the only pass-through that can also be written, and a write goes straight into the
        /// wrapped DTO.
        /// </summary>
        public long? Id
        {
            get => Model.Id;
            set => Model.Id = value;
        }

        public string Name => Model.Name;

        public OfferCatalogStatus Status => Model.Status;

        public long? BrandId => Model.BrandId;
        public string BrandName => Model.BrandName;

        public string Notes => Model.Notes;

        public int ItemCount => Model.ItemCount;

        public long CreatedBy => Model.CreatedBy;
        public string CreatedByName => Model.CreatedByName;
        public DateTime CreateDate => Model.CreateDate;

        public long? LastModifiedBy => Model.LastModifiedBy;
        public string LastModifiedByName => Model.LastModifiedByName;
        public DateTime? UpdateDate => Model.UpdateDate;

        public DateTime? LastRefreshedDate => Model.LastRefreshedDate;
    }

    /// <summary>
    /// All members are auto-properties, so changing them raises no property-changed notification.
    /// </summary>
    public class SavedCatalogQuickViewLineViewModel : NotificationObject
    {
        public string Number { get; set; }
        public string Description { get; set; }
        public decimal? OfferedQuantity { get; set; }
        public decimal? Rate { get; set; }
        public decimal? MSRP { get; set; }
        public decimal? Cost { get; set; }
        public decimal? Margin { get; set; }
    }

}

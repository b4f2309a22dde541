/*
 * Adapts a customer block for display in the pallet overview, reading its fields null-safely and
 * choosing block type and title from the pallet source type given at construction. A promised
 * pallet gives the PromisedToCustomer type and its own title; any other source gives Customer and
 * the who-is-it-for title.
 */
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Resources;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using System;

namespace OMS.ViewModels.Dictionary.Pallet.Overview
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// View model for the "Who Is It For?" / ShipOrder info block.
    /// Visible only when a customer name is known (HasData == true).
    /// </summary>
    public class PalletOverviewCustomerViewModel : PalletOverviewBlockViewModel
    {
        private readonly PalletOverviewCustomerBlock _model;

        public PalletOverviewCustomerViewModel(PalletOverviewCustomerBlock model, PalletSourceType sourceType)
        {
            _model = model;
            SourceType = sourceType;
        }

        public PalletSourceType SourceType { get; }

        /// <summary>
        /// Uses the same test as Title below: only PromisedPallet maps to PromisedToCustomer, so
        /// the two must change together.
        /// </summary>
        public override PalletOverviewBlockType BlockType =>
            SourceType == PalletSourceType.PromisedPallet ? PalletOverviewBlockType.PromisedToCustomer : PalletOverviewBlockType.Customer;

        public override bool IsVisible => _model != null && !string.IsNullOrEmpty(_model.CustomerName);

        /// <summary>
        /// Repeats the IsVisible test; HasNoData and NoDataText let a view show a placeholder
        /// instead when the name is null or empty.
        /// </summary>
        public bool HasData => _model != null && !string.IsNullOrEmpty(_model.CustomerName);

        public bool HasNoData => !HasData;

        public string NoDataText => Dictionary.l_PalletOverview_NoCustomerInformation;

        public string Title => SourceType == PalletSourceType.PromisedPallet
            ? Dictionary.l_PalletOverview_PromisedToCustomer
            : Dictionary.l_PalletOverview_WhoIsItFor;

        /// <summary>
        /// Every model-backed property here returns null when no model was passed, so views can
        /// bind without checking first.
        /// </summary>
        public string CustomerName => _model?.CustomerName;

        public string SaleOrderNumber => _model?.SaleOrderNumber;

        public string ShipOrderNumber => _model?.ShipOrderNumber;

        public ShipOrderStatus? ShipOrderStatus => _model?.ShipOrderStatus;

        /// <summary>
        /// Null when there is no status; otherwise whatever GetEnumDescription gives for it.
        /// </summary>
        public string ShipOrderStatusName => this.ShipOrderStatus?.GetEnumDescription();

        public DateTime? RequestedShipDate => _model?.RequestedShipDate;

        public bool HasRequestedShipDate => this.RequestedShipDate.HasValue;

        public decimal? PromisedQty => _model?.PromisedQty;

        public decimal? TotalQty => _model?.TotalQty;

        public string UnitOfMeasure => _model?.UnitOfMeasure;
    }
}

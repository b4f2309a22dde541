/*
 * Sets up a sold-items list for one item, reusing the consignment report sales search. Before each
 * search, ApplySearchParams copies WarehouseId, ItemId and UnitOfMeasureId into the filter and
 * fixes the other options. The results are ungrouped and include all consignment sales but no
 * customer credits. Only the first 100 rows are requested.
 */
using System.Collections.Generic;
using MireDex.Client.Extensions;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.ConsignmentReport;
using OMS.Models.Shared.Item.Item.ConsignmentReport;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.Models.Shared.Enums.Item;

namespace OMS.ViewModels.Item.SoldItems
{
    public class SoldItemsListViewModel : ListViewModel<ConsignmentReportSalesItemModel, ConsignmentReportSalesFilter, ConsignmentReportSalesItemModel>
    {
        public long? WarehouseId { get; set; }
        
        public long ItemId { get; set; }
        
        public long? UnitOfMeasureId { get; set; }
        
        public SoldItemsListViewModel(ViewParams viewParams, ItemConsignmentReportService service, NavigationManager navigationManager, Messenger messenger) : base(viewParams, service, navigationManager, messenger)
        {
        }
        
        /// <summary>
        /// The list item type is the same as the search result type, so the results pass through
        /// unchanged.
        /// </summary>
        protected override IEnumerable<ConsignmentReportSalesItemModel> MapSearchResultToItems(IEnumerable<ConsignmentReportSalesItemModel> items)
        {
            return items;
        }
        
        protected override void ApplySearchParams()
        {
            // The base call runs first, so the values assigned below replace whatever it put into
            // these filter fields.
            base.ApplySearchParams();
            Filter.WarehouseId = WarehouseId;
            // Ids always holds exactly this one item. With ItemId 0 it holds a single 0, not an
            // empty list.
            Filter.Ids = new List<long>() { ItemId };
            Filter.NeedToGroup = false;
            Filter.UnitOfMeasureId = UnitOfMeasureId;
            Filter.ConsignmentSales = ConsignmentSalesFilterType.All;
            Filter.IncludeCustomerCredits = false;
            // Skip is reset to 0 and Take to 100 on every search, so only the first 100 sales rows
            // are ever requested.
            Filter.Skip = 0;
            Filter.Take = 100;
        }
    }
}

/*
 * Holds what the add-store dialog hands back on Apply: the chosen warehouse and only the rows the
 * user actually filled in.
 */
using System.Collections.Generic;
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Shared.Base;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs.Models
{
    public class ProductionMarkeredRequestAddStoreDialogResult
    {
        public NameDto Warehouse { get; set; }
        public IList<ProductionMarkeredRequestAddStoreItemModel> Items { get; set; }
        
    }
}

/*
 * Carries into the add-store dialog the existing warehouse and rows, plus a Qty that caps the sum
 * of row quantities.
 */
using OMS.Models.Shared.Settings;
using OMS.UnitOfMeasure.Models;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs.Models
{
    public class ProductionMarkeredRequestAddStoreDialogModel : ProductionMarkeredRequestAddStoreDialogResult
    {
        public decimal Qty { get; set; }
    }
}

/*
 * Holds one quantity, set at construction and exposed read-only through Qty, together with a weak
 * reference to the markered request row it belongs to.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel
{
    public class CreateProductionMarkeredRequestQtyViewModel : NotificationObject
    {
        private decimal? _qty;
        private readonly WeakReferenceEx<CreateProductionMarkeredRequestViewModel> _parentViewModel;

        public CreateProductionMarkeredRequestQtyViewModel(
            decimal? qty,
            CreateProductionMarkeredRequestViewModel parentViewModel)
        {
            _qty = qty;
            _parentViewModel = new WeakReferenceEx<CreateProductionMarkeredRequestViewModel>(parentViewModel);
        }

        public decimal? Qty => _qty;
    }
}

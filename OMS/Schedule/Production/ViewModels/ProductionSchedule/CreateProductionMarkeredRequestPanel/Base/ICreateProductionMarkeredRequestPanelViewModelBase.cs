/*
 * Base contract for the create-markered-request panel view model, combining the selectable and
 * base view model contracts.
 */
using OMS.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using System.Threading.Tasks;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base
{
    public interface ICreateProductionMarkeredRequestPanelViewModelBase : ISelectableBaseViewModel,
                                                                           IBaseViewModel
    {
        /// <summary>
        /// Asynchronous, so callers await it to refresh inventory availability.
        /// </summary>
        Task UpdateInventoryAvailability();
    }
}

/*
 * Declares a save method taking an item marker wizard result, plus RaiseCanExecuteChanged.
 */
using OMS.Domain.Models.ProductionRequest;

namespace OMS.Domain.Models.Schedule.Common.Interfaces
{
    public interface IContainsMarkerDetailedPanel
    {       
        void MarkerDetailedPanelSave(ItemMarkerWizardResultModel model);
        void RaiseCanExecuteChanged();
    }
}

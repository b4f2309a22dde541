/*
 * Thin adapter between the box label view model and the navigation explorer. CloseAsCompleted
 * passes IsCancel false, so the window closes as completed rather than cancelled;
 * ShowBoxAllocation returns the dialog result unchanged.
 */
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.BoxLabel.Prompts
{
    public class BoxLabelNavigator : IBoxLabelNavigator
    {
        private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;

        public BoxLabelNavigator(OMS.Navigation.NavigationExplorer navigationExplorer)
        {
            _navigationExplorer = navigationExplorer;
        }

        public DialogResult ShowBoxAllocation()
        {
            return _navigationExplorer.ShowBoxAllocation();
        }

        public void CloseAsCompleted(BaseChildControl window)
        {
            _navigationExplorer.CloseWindow(window, new CloseParameter { IsCancel = false });
        }
    }
}

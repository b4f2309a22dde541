using System.Windows.Controls;
using System.Windows.Data;
using OMS.View.Core.UserControls.Base;

namespace OMS.Navigation
{
    /// <summary>
    /// Dialog content that shows its data context, a view model, through the view the
    /// application's data templates give that view model (used by NavigationExplorer.ShowDialogAsync).
    /// </summary>
    public class ViewModelDialogControl : BaseChildControl
    {
        public ViewModelDialogControl()
        {
            var presenter = new ContentPresenter();
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding());
            Content = presenter;
        }
    }
}

using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Base;

public partial class DetailedPanelViewModel
{
    /// <summary>
    /// Resets the panel's data; run by ClearData when the panel opens from hidden. Panels override it to
    /// clear what they show.
    /// </summary>
    protected virtual void ClearDataInternal()
    {
    }

    /// <summary>
    /// Loads the panel's data for the parameter it is shown with. Panels override it to load what they
    /// show.
    /// </summary>
    protected virtual Task InitData(object param)
    {
        return Task.CompletedTask;
    }
}

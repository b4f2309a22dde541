using MireDex.Client.Utils;
using OMS.Core.Models;
using OMS.View.Core;

namespace OMS.ViewModels.Core.Navigation;

public static class BaseChildControlExtensions
{
    /// <summary>
    /// The id of the record a view shows, as its view model gives it (IHashModel): read from the view
    /// parameters when they are passed (while the view opens), else from the view model itself. Null when
    /// the view model has no numeric id.
    /// </summary>
    public static long? GetId(this IBaseChildControl control, ViewParams viewParams = null)
    {
        if (control?.DataContext is not IHashModel model)
            return null;

        var id = viewParams != null ? model.GetHashId(viewParams) : model.GetHashId();
        return id as long?;
    }
}

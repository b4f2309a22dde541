using OMS.Core.Base;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Core.Base.Interfaces
{
    /// <summary>
    /// Interface for models that uses <see cref="OMS.Shared.Common.Models.ISingleSelectItemViewModel{T}"/> or it's derived classes for their children models. Parent model may implement this interface to specify any extra handling performed on selection.
    /// </summary>
    public interface ISingleSelectViewModel<in T> : IBaseViewModel
    {
        void SelectionChanged(ISingleSelectItemViewModel<T> selectedItem);
    }
}

using OMS.Core.Base;
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Base.Interfaces
{
    /// <summary>
    /// Interface for models that uses <see cref="OMS.Shared.Common.Models.SelectableItemWrapper{T}"/> or it's derived classes as wrapper for their children models. Parent model may implement this interface to specify any extra handling performed on selection or item change.
    /// </summary>
    public interface ISelectableBaseViewModel : IBaseViewModel
    {
        void SelectionChanged();
        Task ItemChanged();
    }
}

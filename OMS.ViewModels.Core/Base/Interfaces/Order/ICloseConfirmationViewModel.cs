/*
 * Contract for a settable ForceClose flag on a view model that confirms closing.
 */
namespace OMS.ViewModels.Core.Base.Interfaces.Order
{
    public interface ICloseConfirmationViewModel
    {
        bool ForceClose { get; set; }
    }
}

/*
 * Contract for a view model that can recompute its total write-off on request.
 */
namespace OMS.ViewModels.Core.Payments.Interfaces;

public interface IEditableWriteOffViewModel
{
    void UpdateTotalWriteOff();
}

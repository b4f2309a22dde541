using System.Threading.Tasks;
using OMS.Models.Shared.Settings;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Settings;

public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
{
    /// <summary>
    /// Refreshes WeightUnitOfMeasure from the set's default sales unit id via the unit-of-measure
    /// manager.
    /// </summary>
    protected async Task ReLoad()
    {
        // Either a null set or a null default id leads to clearing.
        if (WeightUnitOfMeasureSet?.DefaultSalesUnitOfMeasureId is not null)
        {
            WeightUnitOfMeasure = await _unitOfMeasureManager.LoadById(WeightUnitOfMeasureSet.DefaultSalesUnitOfMeasureId.Value);
        }
        else
        {
            // Clearing keeps an earlier unit from lingering.
            WeightUnitOfMeasure = null;
        }
    }
}

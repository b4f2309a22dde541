/*
 * Pairs two settings items, packaging name and location tag, with a
 * GenericLabelFormBuilderSettingsModel. Initialize awaits the base's CreateViewModel once for each
 * item, and GetModel copies their current Model values into a new settings model.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types;

public class GenericLabelFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<GenericLabelFormBuilderSettingsModel>, IGenericLabelFormBuilderSettingsViewModel
{
    #region Private Fields

    private IFormBuilderSettingsItemViewModel _packagingName;
    private IFormBuilderSettingsItemViewModel _locationTag;

    #endregion

    #region Public Properties

    public IFormBuilderSettingsItemViewModel PackagingName { get => _packagingName; set => _packagingName = value; }

    public IFormBuilderSettingsItemViewModel LocationTag { get => _locationTag; set => _locationTag = value; }

    #endregion

    /// <summary>
    /// The packaging-name item is created and assigned before the location-tag item is requested.
    /// </summary>
    public override async Task Initialize()
    {
        PackagingName = await CreateViewModel();
        LocationTag = await CreateViewModel();
    }

    /// <summary>
    /// Uses null-conditional reads, so a call before Initialize yields a model with both fields
    /// null instead of throwing.
    /// </summary>
    public override GenericLabelFormBuilderSettingsModel GetModel()
    {
        return new GenericLabelFormBuilderSettingsModel
        {
            PackagingName = PackagingName?.Model,
            LocationTag = LocationTag?.Model
        };
    }
}

/*
 * Edits one colour range: a from value, a to value and a colour picked from a list. Initialization
 * builds the colour list, then, for an existing record, loads it, adds its colour to the list if
 * absent and selects that colour. Save sends a new DTO built from the edited values and the chosen
 * colour's hex, and on success stores the returned id and broadcasts NetColorSelectorChanged so
 * open lists reload.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.ManualTask;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models;
using OMS.View.Core.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Dictionary.NetColorSelector;
public class NetColorSelectorEditViewModel : EditViewModel<ColorSelectorDto>
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ColorSelectorService _colorSelectorService;

    #region Field & Properties

    private ColorModel _selectedColor;

    [RequiredRule(Order = 0)]
    public decimal? FromValue { get => Model.FromValue; set => SetProperty(() => FromValue, () => Model.FromValue, Model, value); }

    [RequiredRule(Order = 0)]
    public decimal? ToValue { get => Model.ToValue; set => SetProperty(() => ToValue, () => Model.ToValue, Model, value); }

    [RequiredRule(Order = 0)]
    public ColorModel SelectedColor { get => _selectedColor; set => SetProperty(() => SelectedColor, ref _selectedColor, value); }


    private List<ColorModel> _availableColors;
    public List<ColorModel> AvailableColors => _availableColors;
    #endregion

    public NetColorSelectorEditViewModel(IValidationManager validationManager, ViewParams viewParams, ColorSelectorService colorSelectorService,
        NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _colorSelectorService = colorSelectorService;
        _navigationExplorer = navigationExplorer;
    }

    protected override void InitViewParamsInternal()
    {
        Id = ViewParams.Get<long?>("Id");
    }

    protected override async Task<bool> InitializeInternal()
    {
        // A fresh list on each initialization, so the added entry below does not persist between
        // openings.
        _availableColors = ColorsHelper.GetAvailableColors();

        if (Id.HasValue)
        {
            Model = await _colorSelectorService.Get(Id.Value);
            // The range's own colour is offered too where it is not one of the colours above, and
            // is the one selected.
            if (_availableColors.All(x => x.ColorHex != Model.ColorValue))
            {
                _availableColors.Add(new ColorModel { ColorHex = Model.ColorValue, Name = Model.ColorValue });
            }

            // A new record has no id, so no colour is preselected.
            _selectedColor = _availableColors.FirstOrDefault(x => x.ColorHex == Model.ColorValue);
        }

        await base.InitializeInternal();
    
        return true;
    }
    /// <summary>
    /// Tells the open colour lists that a range was added or changed.
    /// </summary>
    private void AddedOrUpdatedModel() => Messenger.Send(EventMessageTypes.NetColorSelectorChanged, Model);

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Relies on the required rules: a null FromValue or ToValue makes the cast throw
        // InvalidOperationException, and a null SelectedColor throws on ColorHex.
        var id = await _colorSelectorService.Save(new OMS.Models.Shared.Dictionaries.ColorSelectorDto
        {
            Id = Model.Id,
            FromValue = (decimal)FromValue,
            ToValue = (decimal)ToValue,
            ColorValue = SelectedColor.ColorHex
        });

        // A null id means the save did not succeed and nothing is broadcast.
        if (id.HasValue)
        {
            Id = id.Value;
            // Only the id is copied back, since the edited values already sit in Model through the
            // property setters.
            Model.Id = id;
            AddedOrUpdatedModel();

            return true;
        }

        return false;
    }
}

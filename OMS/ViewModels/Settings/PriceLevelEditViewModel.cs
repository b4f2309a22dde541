/*
 * Wraps a price level DTO for editing and tracks whether its Name or Code has changed since it was
 * last loaded or saved.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Dictionaries;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Settings;

public class PriceLevelEditViewModel : NotificationObject<PriceLevelDto>
{
    public PriceLevelEditViewModel(PriceLevelDto model)
    {
        Model = model;
    }

    public PriceLevelType Type => Model.Type;

    public string Name
    {
        get => Model.Name;
        set
        {
            if (SetProperty(() => Name, () => Model.Name, Model, value))
            {
                // The row is marked dirty only when SetProperty reports a real change, so
                // assigning the same value leaves it clean.
                IsDirty = true;
            }
        }
    }

    public string Code
    {
        get => Model.Code;
        set
        {
            if (SetProperty(() => Code, () => Model.Code, Model, value))
            {
                IsDirty = true;
            }
        }
    }

    private bool _isDirty;

    public bool IsDirty
    {
        get => _isDirty;
        set => _isDirty = value;
    }

    /// <summary>
    /// Writes straight to the model, which bypasses SetProperty, so change events are raised by
    /// hand and the dirty flag is cleared explicitly.
    /// </summary>
    public void AcceptSaved(PriceLevelDto saved)
    {
        Model.Name = saved.Name;
        Model.Code = saved.Code;
        IsDirty = false;
        RaisePropertyChanged(() => Name);
        RaisePropertyChanged(() => Code);
    }
}

/*
 * Edits the name for a new contact group and returns it to the window that opened it.
 * InitializeInternal takes the reserved names and a starting name from the "InputParameter" view
 * parameter. Every later name change reruns a case-insensitive check against those names, and the
 * unique rule reads the outcome through IsNameUnique. Save closes the window as not cancelled,
 * with the model as its result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Attributes;
using OMS.Domain.Base;
using OMS.Domain.Models.Contact;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels;

public class AddContactGroupViewModel : EditViewModel<NameModel>
{
    #region Fields
    private bool _isNameUnique;
    /// <summary>
    /// Filled only by InitializeInternal, and compared against every non-empty name.
    /// </summary>
    private IList<string> _reservedNames;
    #endregion

    #region Properties

    public bool IsNameUnique => _isNameUnique;
    #endregion

    #region Rules
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
    [StringLengthRule(50, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            SetProperty(() => Name, () => Model.Name, Model, value);
            ValidateNameUnique();
        }
    }
    #endregion

    #region Constructors

    public AddContactGroupViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
    }
    #endregion

    #region Methods
    protected override Task<bool> InitializeInternal()
    {
        var result = base.InitializeInternal();

        var inputParameter = ViewParams.Get<AddContactGroupInitModel>("InputParameter");
        _reservedNames = inputParameter.ReservedNames;
        // The name is written to the model directly, which skips the setter, so the check runs
        // once below after the reserved names are in place.
        Model.Name = inputParameter.Name;
        ValidateNameUnique();

        return result;
    }

    protected override Task<bool> Save(BaseChildControl window)
    {
        NavigationManager.CloseWindow(window, new CloseParameter {IsCancel = false, Result = Model});

        return Task.FromResult(true);
    }

    /// <summary>
    /// An empty name counts as unique, so only the required rule reports it. Otherwise both sides
    /// are upper-cased before comparing, so a reserved "Sales" makes "sales" not unique.
    /// </summary>
    private void ValidateNameUnique()
    {
        if (string.IsNullOrEmpty(Name))
        {
            _isNameUnique = true;
        }
        else if (_reservedNames.All(x => !x.ToUpperInvariant().Equals(Name.ToUpperInvariant())))
        {
            _isNameUnique = true;
        }
        else
        {
            _isNameUnique = false;
        }

        // Reruns the name rules against the new flag, then refreshes whether commands can execute.
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }
    #endregion
}

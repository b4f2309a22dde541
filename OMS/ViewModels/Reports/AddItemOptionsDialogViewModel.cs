/*
 * Backs a dialog that asks what to add when an item name is not found, and returns the chosen
 * AddItemOption. InitViewParamsInternal reads an AddItemOptionsModel from the "InputParameter"
 * view parameter, copies its options and builds the question around the item name. Without that
 * parameter it falls back to a single None option and a generic question. The first option starts
 * selected. Save hands the selected option's enum value to the dialog container as the result, and
 * Cancel hands back null.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Helpers;
using OMS.Domain.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Controls.Dialog;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Reports;

public class AddItemOptionsDialogViewModel : EditViewModel
{
    #region Commands

    public DelegateCommand CancelDialogCommand
    {
        get => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog,
            null);
    }

    public DelegateCommand SaveDialogCommand
    {
        get => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog,
            null);
    }
    #endregion Commands

    #region Properties

    private List<AddItemOptionModel> _options;
    public List<AddItemOptionModel> Options => _options;

    private AddItemOptionModel _selectedOption;
    public AddItemOptionModel SelectedOption { get => _selectedOption; set => SetProperty(() => SelectedOption, ref _selectedOption, value); }

    private string _question;
    public string Question => _question;
    #endregion Properties

    #region Constructor

    public AddItemOptionsDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }
    #endregion Constructor

    #region InitViewParams

    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<AddItemOptionsModel>("InputParameter"))
        {
            var addItemOptionsModel = ViewParams.Get<AddItemOptionsModel>("InputParameter");

            // ToList copies the supplied options into a new list owned by this view model.
            _options = addItemOptionsModel.Options.ToList();
            _question = "\"" + addItemOptionsModel.ItemName + "\" does not exist. What do you want to add?";
        }
        else
        {
            // The fallback offers only AddItemOption.None, labelled by its attribute name.
            _options = new List<AddItemOptionModel>()
            {
                new AddItemOptionModel()
                {
                    OptionDescription = AttributeHelper.GetName(AddItemOption.None),
                    Option = AddItemOption.None
                }
            };
            _question = "Item does not exist. What do you want to add?";
        }

        // FirstOrDefault leaves the selection null when the supplied option list is empty.
        _selectedOption = Options.FirstOrDefault();
    }
    #endregion InitViewParams
    
    #region Methods

        private void CancelDialog(BaseDialogContent dialog)
        {
            // A null result, not AddItemOption.None, marks the dialog as cancelled; a null dialog
            // makes this a no-op.
            dialog?.DialogContainer.SetResult(null);
        }

        private void SaveDialog(BaseDialogContent dialog)
        {
            // Returns the enum value rather than the model, so the caller receives the
            // AddItemOption itself.
            dialog?.DialogContainer.SetResult(SelectedOption.Option);
        }
        #endregion Methods
}

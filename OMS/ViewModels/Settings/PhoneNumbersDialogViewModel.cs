/*
 * Lets the user edit a semicolon-separated list of phone numbers as one row per number, then
 * returns the joined list as the dialog's result. On initialization the "InputModel" view
 * parameter is split on ';' into item rows. Each row is linked back to this dialog, so a change in
 * a row's errors re-queries this dialog's commands and lets CanSave re-enable or disable saving.
 * Saving joins the rows' numbers with ';' and passes the string to the dialog container, while
 * cancelling passes null.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Settings;

public class PhoneNumbersDialogViewModel : ValidationViewModel
{
    public PhoneNumbersDialogViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _items = new ObservableRangeCollection<PhoneNumbersItemViewModel>();
    }

    public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSave);

    public DelegateCommand AddPhoneCommand =>
        GetCommand(() => AddPhoneCommand, AddPhone);

    public DelegateCommand CancelDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    public DelegateCommand DeletePhoneCommand =>
        GetCommand<DelegateCommand, PhoneNumbersItemViewModel>(() => DeletePhoneCommand, DeletePhone);

    private ObservableRangeCollection<PhoneNumbersItemViewModel> _items;

    public ObservableRangeCollection<PhoneNumbersItemViewModel> Items
    {
        get => _items;
        set => _items = value;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        // Without the parameter the dialog opens with no rows. With it, every piece of the split
        // becomes a row, empty ones included: "a;;b" gives three rows, and "" gives one row with
        // an empty number.
        if (ViewParams.HasValue<string>("InputModel"))
        {
            var phones = ViewParams.Get<string>("InputModel");
            var phonesArray = phones.Split(';');
            var result = new List<PhoneNumbersItemViewModel>();
            foreach (var phone in phonesArray)
            {
                var parent = DependencyLocatorBase.Initialize<PhoneNumbersItemViewModel>();
                // The parent link is set before the row initializes, so any can-execute change the
                // row raises already reaches this dialog.
                parent.ParentViewModel = this;
                parent.Number = phone;
                // Initialization is not awaited, so the row is added to the list before its own
                // initialization finishes.
                parent.Initialize().Forget();
                result.Add(parent);
            }
            // The rows are collected first and then added to the collection in one call.
            Items.AddRange(result);
        }
        return true;
    }

    private Task<bool> SaveDialog(BaseDialogContent dialog)
    {
        // The rows are joined in display order. For rows "555-1" and "555-2" this gives
        // "555-1;555-2", and with no rows it gives an empty string.
        var number = string.Join(';', Items.Select(x => x.Number));
        // With no dialog, nothing is set, but the command still reports true.
        dialog?.DialogContainer.SetResult(number);
        return Task.FromResult(true);
    }

    private bool CanSave(BaseDialogContent dialog)
    {
        // All is true on an empty list, so a dialog whose rows were all deleted can still be
        // saved.
        return Items.All(x => !x.HasErrors);
    }

    private void AddPhone()
    {
        var parent = DependencyLocatorBase.Initialize<PhoneNumbersItemViewModel>();
        parent.ParentViewModel = this;
        parent.Initialize().Forget();
        Items.Add(parent);
    }

    private void DeletePhone(PhoneNumbersItemViewModel item)
    {
        Items.Remove(item);
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        // A null result tells the caller that the user cancelled, as opposed to saving an empty
        // list.
        dialog?.DialogContainer.SetResult(null);
    }
}

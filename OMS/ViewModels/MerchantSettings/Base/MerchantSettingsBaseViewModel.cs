using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Remote.Services;
using OMS.UserControls.MerchantSettings;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.MerchantSettings.Base
{
    /// <summary>
    /// Shared base for a provider's merchant settings screen. Holds the queue of access settings
    /// whose saved-card registrations are invalidated after the next successful save.
    /// </summary>
    public abstract class MerchantSettingsBaseViewModel : ValidationViewModel, IMerchantSettingsViewModel
    {
        private readonly MessageDialog _messageDialog;

        private bool _supportAch;

        // Accumulated invalidation requests for access setting registrations, flushed
        // when the merchant is saved.
        private readonly List<string> _pendingAccessSettingRegistrationInvalidations = new();

        // Access setting ids whose collector key was edited and whose invalidation still
        // needs save-time confirmation.
        private readonly HashSet<string> _accessSettingRegistrationsNeedingSaveConfirmation = new(StringComparer.OrdinalIgnoreCase);

        protected MerchantSettingsBaseViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, 
            Messenger messenger, MerchantSettingsService service, MessageDialog messageDialog) : base(validationManager, navigationManager, messenger, viewParams)
        {
            Service = service;
            _messageDialog = messageDialog;
        }

        public abstract Task LoadData();

        public DelegateCommand SaveCommand
        {
            get
            {
                return GetCommand<DelegateCommand, BaseChildControl>(() => SaveCommand, Save, CanSave);
            }
        }

        protected abstract void Save(BaseChildControl window);

        public MerchantSettingModel ParentInfo { get; set; }

        public virtual bool SupportAch => _supportAch;

        protected MerchantSettingsService Service { get; }

        protected MessageDialog MessageDialog => _messageDialog;

        protected virtual bool CanSave(BaseChildControl arg)
        {
            return true;
        }

        /// <summary>
        /// Returns the dialog answer: true means the same merchant account with a new key, false
        /// means a different account, and null means the user cancelled.
        /// </summary>
        public async Task<bool?> ChooseKeyEditAction(PaymentProviderType providerType, string accessSettingId)
        {
            var counts = await Service.GetAccessSettingImpactCounts(providerType, accessSettingId);
            var viewModel = DependencyLocatorBase.Resolve<ChooseEditKeyActionViewModel>();
            viewModel.YesAnswerDescription =
                "Yes - use a different merchant account. Merchant account credentials will need to be re-entered. This will disable saved cards that are registered with this merchant account. Saved cards will need to be re-entered.";
            viewModel.NoAnswerDescription = BuildDifferentAccountLine(counts);
            viewModel.WhyAlsoNeedThisLine = "Will this be a different merchant account? You entered a new key, so you may need to reset from this merchant account first, then update the merchant account.";
            return _messageDialog.OpenDialog<ChooseEditKeyActionView>(viewModel);
        }

        private static string BuildDifferentAccountLine(AccessSettingImpactCountsDto counts)
        {
            // With no affected cards, the counts are left out of the text.
            if (counts.AffectedCardCount == 0)
            {
                return
                    "No - a different merchant account. No saved cards are registered with this merchant account.";
            }

            // Zero orphaned cards means every affected card still has another working merchant, so
            // re-entry is not mentioned.
            if (counts.OrphanedCardCount == 0)
            {
                return
                    $"No - a different merchant account. This affects {counts.AffectedCardCount} card(s) across {counts.AffectedCustomerCount} customer(s) - each has another working merchant. This cannot be undone.";
            }

            return
                $"No - a different merchant account. This affects {counts.AffectedCardCount} card(s) across {counts.AffectedCustomerCount} customer(s). {counts.OrphanedCardCount} of them will be left with no working merchant and will need to be re-entered. This cannot be undone.";
        }

        /// <summary>
        /// Confirms invalidation of the saved registrations of an edited or deleted
        /// access setting. Returns <c>false</c> when the user cancels.
        /// </summary>
        public async Task<bool> ConfirmInvalidateRegistrations(PaymentProviderType providerType, string accessSettingId)
        {
            var counts = await Service.GetAccessSettingImpactCounts(providerType, accessSettingId);

            // Uses the three-way dialog, but only a "No" (different account) counts as acceptance;
            // "Yes" and cancel both return false.
            if (counts.NeedsCustomPrompt)
            {
                var viewModel = DependencyLocatorBase.Resolve<ChooseEditKeyActionViewModel>();
                viewModel.YesAnswerDescription =
                    "Yes - use a different merchant account. Merchant account credentials will need to be re-entered. This will disable saved cards that are registered with this merchant account. Saved cards will need to be re-entered.";
                viewModel.NoAnswerDescription = BuildDifferentAccountLine(counts);
                viewModel.WhyAlsoNeedThisLine = "Will this be a different merchant account? You entered a new key, so you may need to reset from this merchant account first, then update the merchant account.";
                var result = _messageDialog.OpenDialog<ChooseEditKeyActionView>(viewModel);
                return result == false;
            }

            var description = counts.AffectedCardCount == 0
                ? "No saved cards are registered with this merchant account."
                : $"This invalidates the saved cards registered with this merchant account ({counts.AffectedCardCount} card(s) across {counts.AffectedCustomerCount} customer(s)).";

            // The title depends on whether the server reports changed credentials; a yes/no dialog
            // is used for both edits and deletes.
            return _messageDialog.YesNoQuestion(counts.CredentialsChanged
                ? "Merchant account changed"
                : "Delete merchant account?", description);
        }

        /// <summary>
        /// Records an access setting whose registrations should be invalidated when the
        /// merchant is next saved. Pass <c>requiresSaveConfirmation</c> <c>true</c> when
        /// the user chose to use a different merchant account - the confirmation is then
        /// repeated at save.
        /// </summary>
        public void QueueAccessSettingRegistrationsForInvalidation(string accessSettingId, bool requiresSaveConfirmation)
        {
            // Rows never saved have no id and no registrations, so nothing is queued for them.
            if (string.IsNullOrEmpty(accessSettingId))
            {
                return;
            }

            // A list, not a set, so queuing the same id twice makes two invalidation calls when
            // the queue is flushed.
            _pendingAccessSettingRegistrationInvalidations.Add(accessSettingId);
            if (requiresSaveConfirmation)
            {
                // The confirmation set ignores case, while the pending list keeps each id as
                // given.
                _accessSettingRegistrationsNeedingSaveConfirmation.Add(accessSettingId);
            }
        }

        /// <summary>
        /// Queues an access setting without the save-time confirmation; null clears the queue.
        /// </summary>
        public void QueueAccessSettingRegistrationsForInvalidation(string accessSettingId)
        {
            if (accessSettingId == null)
            {
                ClearPendingAccessSettingRegistrationInvalidations();
                return;
            }

            QueueAccessSettingRegistrationsForInvalidation(accessSettingId, false);
        }

        /// <summary>
        /// Asks the save-time confirmations of the queued access settings and, when all are
        /// confirmed, invalidates their saved registrations. False when the user cancelled.
        /// </summary>
        protected async Task<bool> ConfirmAndSaveAccessSettingInvalidationRegistrations<TModel>(PaymentProviderType providerType, IEnumerable<TModel> accessSettings)
        {
            if (!await ConfirmPendingAccessSettingRegistrationInvalidations(providerType))
            {
                return false;
            }

            await FlushPendingAccessSettingRegistrationInvalidations(providerType);
            return true;
        }

        /// <summary>
        /// Invalidates whatever is still queued for the provider, so no queued access setting is left
        /// behind after a save.
        /// </summary>
        protected void ValidateInvalidationQueue(PaymentProviderType providerType)
        {
            if (_pendingAccessSettingRegistrationInvalidations.Count > 0)
            {
                _ = FlushPendingAccessSettingRegistrationInvalidations(providerType);
            }
        }

        /// <summary>
        /// The edit mode of a save: true once every queued access setting that needs it is confirmed,
        /// null when the user cancelled.
        /// </summary>
        protected async Task<bool?> ChooseKeyEditMode(PaymentProviderType providerType)
        {
            return await ConfirmPendingAccessSettingRegistrationInvalidations(providerType) ? true : null;
        }

        /// <summary>
        /// Saves the access settings on the merchant; on success the merchant data is sent to the
        /// open screens and, in a confirmed mode, the queued registrations are invalidated.
        /// </summary>
        protected async Task<bool> SaveSettings<TModel>(PaymentProviderType providerType, IEnumerable<TModel> accessSettings, bool mode)
        {
            var response = await Service.SaveMerchant(ParentInfo, providerType, accessSettings, null);
            if (response.Error)
            {
                MessageDialog.ShowError(response.ErrorText);
                return false;
            }

            Messenger.Publish(await Service.LoadAvailable());

            if (mode)
            {
                await FlushPendingAccessSettingRegistrationInvalidations(providerType);
            }

            MessageDialog.ShowSuccess($"{providerType} settings were updated successfully.");
            return true;
        }

        protected void ClearPendingAccessSettingRegistrationInvalidations()
        {
            _pendingAccessSettingRegistrationInvalidations.Clear();
            _accessSettingRegistrationsNeedingSaveConfirmation.Clear();
        }

        /// <summary>
        /// Second confirmation pass, run at save. Re-checks every edited key whose
        /// invalidation was deferred; aborts the save when the user cancels.
        /// </summary>
        protected async Task<bool> ConfirmPendingAccessSettingRegistrationInvalidations(PaymentProviderType providerType)
        {
            // Every dialog is awaited in turn; the first cancel stops the loop and any later ids
            // are not asked about.
            foreach (var id in _accessSettingRegistrationsNeedingSaveConfirmation)
            {
                var confirmed = await ConfirmInvalidateRegistrations(providerType, id);
                if (!confirmed)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Invalidates the saved registrations of every queued access setting.
        /// Call only after the merchant save succeeds.
        /// </summary>
        protected async Task FlushPendingAccessSettingRegistrationInvalidations(PaymentProviderType providerType)
        {
            // Calls run one after another. If one throws, the rest are not made and the queue is
            // not cleared.
            foreach (var id in _pendingAccessSettingRegistrationInvalidations)
            {
                await Service.InvalidateAccessSettingRegistrations(providerType, id);
            }

            // Clears both collections so a later save does not invalidate or ask about the same
            // ids again.
            _pendingAccessSettingRegistrationInvalidations.Clear();
            _accessSettingRegistrationsNeedingSaveConfirmation.Clear();
        }
    }
}

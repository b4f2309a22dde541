/*
 * Gives an order quick-view panel its print, save and email report commands, and a notification
 * service that follows the shown document. Each print command passes its own flags to the abstract
 * PrintReportInternal. Save and email commands build a fresh report parameter from Model and
 * ReportItems, then hand it to the print service. NotificationService is created in the
 * constructor and unsubscribed in DestroyInternal before the base teardown.
 */
using System.Threading.Tasks;
using MireDex.Client.Commands;
using JetBrains.Annotations;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq.Expressions;
using OMS.Shared.Common.Enums.Storage;
using OMS.Resources;
using OMS.Models.Shared.Hubs;

namespace OMS.ViewModels.Core.Base
{
    public abstract class QuickViewPrintablePanelViewModel<TModel, TItem> : QuickViewAttachmentsPanelViewModel<TModel>
        where TItem : class
        where TModel : class
    {
        private readonly BaseOrderReportService<TModel,TItem,BaseOrderReportParam<TModel,TItem>> _printService;

        /// <summary>
        /// Read each time GetReportParamModel runs, so a report holds the items as they are at the
        /// moment the command runs.
        /// </summary>
        protected abstract IList<TItem> ReportItems { get; }

        [CanBeNull]
        protected abstract Task PrintReportInternal(bool printCurrency, bool quickPrint = false);

        protected QuickViewPrintablePanelViewModel(
            IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            AttachFilesListViewModel attachFilesListViewModel,
            BaseOrderReportService<TModel, TItem, BaseOrderReportParam<TModel, TItem>> printService

        ) : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _printService = printService;
            // Built on the same messenger the panel gets; nothing subscribes here, so a derived
            // panel has to subscribe itself with OnEntityProgressChanged as the handler.
            NotificationService = new QuickViewNotificationService(messenger);
        }

        /// <summary>
        /// Follows the shown document's state changes; subscribe with OnEntityProgressChanged as the
        /// handler.
        /// </summary>
        protected QuickViewNotificationService NotificationService { get; }

        /// <summary>
        /// Handler for NotificationService subscriptions: passes the change on to
        /// EntityProgressChanged; a deletion counts as a status change.
        /// </summary>
        protected Task OnEntityProgressChanged(OrderStateChangedEvent entityDto)
            => EntityProgressChanged(entityDto, entityDto.Action == OrderUpdateAction.Deleted);

        /// <summary>
        /// Called when the followed document changed on the server; panels override it to refresh
        /// what they show.
        /// </summary>
        protected virtual Task EntityProgressChanged(OrderStateChangedEvent entityDto, bool statusChanged) => Task.CompletedTask;

        protected override void DestroyInternal()
        {
            // The subscription ends with the panel, so no push reaches a destroyed panel.
            NotificationService.Unsubscribe();
            base.DestroyInternal();
        }

        /// <summary>
        /// The three print commands differ only in the flags they pass: plain (false, false), quick
        /// (false, true) and currency (true, false).
        /// </summary>
        public SimpleAsyncDelegateCommand PrintReportCommand => GetAsyncCommand(() => PrintReportCommand, PrintReport);
        public SimpleAsyncDelegateCommand QuickPrintReportCommand => GetAsyncCommand(() => QuickPrintReportCommand, QuickPrintReport);
        public SimpleAsyncDelegateCommand PrintCurrencyReportCommand => GetAsyncCommand(() => PrintCurrencyReportCommand, PrintCurrencyReport);

        /// <summary>
        /// Save follows the same three-way split; the two email commands have no quick form and
        /// always build the parameter with quickSave false.
        /// </summary>
        public SimpleAsyncDelegateCommand SaveReportCommand => GetAsyncCommand(() => SaveReportCommand, SaveReport);
        public SimpleAsyncDelegateCommand QuickSaveReportCommand => GetAsyncCommand(() => QuickSaveReportCommand, QuickSaveReport);
        public SimpleAsyncDelegateCommand SaveCurrencyReportCommand => GetAsyncCommand(() => SaveCurrencyReportCommand, SaveCurrencyReport);
        public SimpleAsyncDelegateCommand EmailReportCommand => GetAsyncCommand(() => EmailReportCommand, EmailReport);
        public SimpleAsyncDelegateCommand EmailCurrencyReportCommand => GetAsyncCommand(() => EmailCurrencyReportCommand, EmailCurrencyReport);

        /// <summary>
        /// Returns a new object on every call. For example, SaveCurrencyReport arrives here with
        /// printCurrency true and quickSave false, together with the current Model and ReportItems.
        /// </summary>
        protected BaseOrderReportParam<TModel, TItem> GetReportParamModel(bool printCurrency, bool quickSave)
        { 
            return new BaseOrderReportParam<TModel, TItem>
            {
                Model = Model,
                Items = ReportItems,
                PrintCurrency = printCurrency,
                QuickSave = quickSave,
            };
        }

        #region Commands

        private Task PrintReport()
        {
            return PrintReportInternal(false);
        }

        private Task QuickPrintReport()
        {
            return PrintReportInternal(false, true);
        }

        private Task PrintCurrencyReport()
        {
            return PrintReportInternal(true);
        }

        private Task SaveReport()
        {
            return SaveReportInternal(false);
        }

        private Task QuickSaveReport()
        {
            return SaveReportInternal(false, true);
        }

        private Task SaveCurrencyReport()
        {
            return SaveReportInternal(true);
        }

        private async Task SaveReportInternal(bool printCurrency = false, bool quickSave = false)
        {
            var model = GetReportParamModel(printCurrency, quickSave);
            // ShowLoading calls Wait(true) before awaiting the save and calls Wait(false) in its
            // finally block, so the busy state is cleared even when the save throws.
            await _printService.SaveReport(model, false).ShowLoading(Wait);
        }

        private Task EmailReport()
        {
            return EmailReportInternal(false);
        }

        private Task EmailCurrencyReport()
        {
            return EmailReportInternal(true);
        }

        private async Task EmailReportInternal(bool printCurrency)
        {
            // Emailing needs the id of the attachments source to link; without one the command
            // returns without sending and shows no message.
            if (!AttachmentsSourceId.HasValue)
            {
                return;
            }

            var model = GetReportParamModel(printCurrency, false);
            // Exactly one linked source is attached: the panel's attachments id paired with its
            // AttachmentsSourceType.
            model.LinkedSources = new List<KeyValuePair<long, StorageSourceType>>
            {
                new (AttachmentsSourceId.Value, AttachmentsSourceType)
            };
            // Unlike saving, this call is not wrapped in ShowLoading, so Wait is not toggled while
            // the email is sent.
            await _printService.EmailReport(model);
        }

        #endregion
    }
}

/*
 * Lists the sync log exceptions for one reference number as editable rows and writes status
 * changes back. InitData casts its parameter to long, fetches the exceptions, and wraps each one
 * in a row view model linked to this panel. It raises a single Items change once the whole list is
 * built. ResolveAll marks every loaded row Closed, and Save sends only the rows whose
 * StatusChanged is true before running the base save.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Reports.QbReports.DetailedPanels
{
    public class QbLogExceptionDetailedPanelViewModel : DetailedPanelViewModel
    {
        #region Fields

        private readonly SyncLogExceptionService _syncLogExceptionService;
        private ObservableRangeCollection<QbLogExceptionDetailedPanelItemViewModel> _items;

        #endregion

        #region Ctor

        public QbLogExceptionDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, SyncLogExceptionService syncLogExceptionService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _syncLogExceptionService = syncLogExceptionService;
        }

        #endregion

        #region Abstract methods

        #endregion

        #region Commands

        /// <summary>
        /// Only edits the rows in memory; nothing is stored until Save runs.
        /// </summary>
        public DelegateCommand ResolveAllCommand => GetCommand(() => ResolveAllCommand, ResolveAll);

        #endregion

        #region Properties

        public ObservableRangeCollection<QbLogExceptionDetailedPanelItemViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        #endregion

        #region Public methods

        protected async override Task InitData(object param)
        {
            // param must be a boxed long; any other type throws an InvalidCastException.
            var logExceptions = await _syncLogExceptionService.GetLogExceptionsByRefNumber((long)param);
            // Writes the field directly so the view gets one notification at the end instead of
            // one per row.
            _items = new ObservableRangeCollection<QbLogExceptionDetailedPanelItemViewModel>();
            // A null result from the service gives an empty list rather than an exception.
            foreach (var exception in logExceptions ?? new List<SyncLogExceptionDto>())
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<QbLogExceptionDetailedPanelItemViewModel>();
                item.ParentViewModel = this;
                item.Model = exception;
                _items.Add(item);
            }
            RaisePropertyChanged(() => Items);
        }

        protected async override Task Save()
        {
            // Only rows flagged StatusChanged are sent. For example, of five rows where two report
            // a change, two models go to the service.
            var changedItems = _items.Where(x => x.StatusChanged).ToList();
            var syncChangedItems = changedItems.Select(x => x.Model).ToList();
            await _syncLogExceptionService.UpdateLogExceptionsStatuses(syncChangedItems);
            // The service update runs before the base save, so the base save follows the status
            // write.
            await base.Save();
        }

        protected override void ClearDataInternal()
        {
            // Goes through the setter so the view is notified the rows are gone.
            Items = null;
        }

        #endregion

        #region Private methods

        private void ResolveAll()
        {
            // Items must be loaded; after ClearDataInternal it is null and this loop throws.
            foreach (var item in Items)
            {
                item.Status = SyncLogExceptionStatus.Closed;
            }
        }

        #endregion
    }
}

/*
 * Wraps one email log row in a list owned by EmailLogsViewModel, tracking its selection and
 * offering two commands that route back through that parent. The parent is held only through a
 * weak wrapper, so both commands check that it is still present and do nothing otherwise.
 */
using System.Linq;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Settings;

namespace OMS.ViewModels.Settings.EmailLogs
{
    public class EmailLogsItemViewModel : EditViewModel<EmailLogsListItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        /// <summary>
        /// The getter returns null when no parent was set or the wrapper's target is gone, which is
        /// why callers null-check it.
        /// </summary>
        private WeakReferenceEx<EmailLogsViewModel> _parentViewModel;

        private bool _selected;

        #region Constructors

        public EmailLogsItemViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger, NavigationManager navigationManager, ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        #endregion Constructors

        #region Properties

        public EmailLogsViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set
            {
                _parentViewModel = new WeakReferenceEx<EmailLogsViewModel>(value);
            }
        }

        public DelegateCommand OpenOrderQuickViewCommand { get { return GetCommand(() => OpenOrderQuickViewCommand, () => { OpenOrderEdit(); }); } }
        public DelegateCommand EmailLogsQuickViewDetailedPanelCommand { get { return GetCommand(() => EmailLogsQuickViewDetailedPanelCommand, () => { OpenEmailLogsEdit(); }); } }

        #endregion Properties

        #region IBaseListItemModel implementation

        public long? Id => Model.Id;
        /// <summary>
        /// The public Id is read-only, but this explicit interface setter writes straight into
        /// Model.Id.
        /// </summary>
        long? OMS.Shared.Common.Models.IIdModel.Id { get => Id; set => Model.Id = value; }

        public bool Selected => _selected;

        /// <summary>
        /// Updates state and raises change notification but does not notify the parent.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Unlike SetSelection, setting selection through this interface also calls the parent's
        /// SelectionChanged, so only this path reports back.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

        private void OpenOrderEdit()
        {

            // Rows of type Order open the full transaction screen using EntityId and CustomerId,
            // while any other type opens the parent's quick view instead.
            if (ParentViewModel != null && Model.OrderType == BusinessObjectType.Order)
            {
                // Puts the order number into the shared view parameters before navigation starts.
                ViewParams["Number"] = Model.OrderNumber;
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Order, Model.EntityId, Model.CustomerId, null);

            }
            else if (ParentViewModel != null)
            {
                ParentViewModel.ShowQuickView(Model.OrderType, Model.EntityId);
            }
            
        }

        private void OpenEmailLogsEdit()
        {
            if (ParentViewModel != null)
            {
                ParentViewModel.ShowEmailLogsQuickView(Model.Id);
            }
        }
        #endregion IBaseListItemModel implementation
    }
}

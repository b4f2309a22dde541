/*
 * Represents one row of the landed cost panel: it wraps the documents of one group and shows the
 * source order header and the summed allocated amount. InitializeInternal fills the header fields
 * from LandedCostDocuments, so the parent must assign that list before calling Initialize. Both
 * SetProperty overrides refresh the parent's command states on each notified change, which keeps
 * the parent's unlink command in step with row edits and selections.
 */
namespace OMS.ViewModels.Core.LandedCost.DetailedPanels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using Microsoft.VisualStudio.Threading;
    using OMS.Models.Shared.LandedCost;
    using OMS.Shared.Common;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Models;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.Utils.Helpers.Messenger;

    /// <summary>
    /// LandedCostInfoListItemViewModel
    /// </summary>
    public class LandedCostInfoListItemViewModel : BaseViewModel, ISelectableItemViewModel
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private WeakReferenceEx<BaseViewModel> _parentViewModel;
        private bool _selected;
        private IList<LandedCostLinkedToOrderItemDocumentModel> _landedCostDocuments;
        private DateTime _date;
        private string _number;
        private long _orderId;
        private BusinessObjectType _orderType;
        private decimal _allocatedAmount;
        private DateTime? _createDate;
        private string _createdBy;
        private LandedCostSplitModeType _landedCostSplitModeType;
        private bool _disallowDelete;

        /// <summary>
        /// Constructor
        /// </summary>
        public LandedCostInfoListItemViewModel(
            ViewParams viewParams, 
            NavigationManager navigationManager,
            Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(navigationManager, messenger, viewParams)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            // Starts empty so the list is not null before the parent assigns its group.
            _landedCostDocuments = new List<LandedCostLinkedToOrderItemDocumentModel>();
        }
        
        public DelegateCommand OpenSourceOrderCommand => GetCommand(() => OpenSourceOrderCommand, OpenSourceOrder, null);
        
        public BaseViewModel ParentViewModel
        {
            // Null while no parent has been assigned, so the row can change state without one.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
        }
        
        public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments
        {
            get => _landedCostDocuments;
            set => SetProperty(() => LandedCostDocuments, ref _landedCostDocuments, value);
        }
        
        public DateTime Date
        {
            get => _date;
            set => SetProperty(() => Date, ref _date, value);
        }
        
        public string Number
        {
            get => _number;
            set => SetProperty(() => Number, ref _number, value);
        }
        
        public long OrderId
        {
            get => _orderId;
            set => SetProperty(() => OrderId, ref _orderId, value);
        }
        
        public BusinessObjectType OrderType
        {
            get => _orderType;
            set => SetProperty(() => OrderType, ref _orderType, value);
        }

        public decimal AllocatedAmount
        {
            get => _allocatedAmount;
            set => SetProperty(() => AllocatedAmount, ref _allocatedAmount, value);
        }
        
        public bool Selected
        {
            get => _selected; 
            set 
            {
                // A repeat of the same value returns early; a real change refreshes the parent's
                // commands.
                if (!SetProperty(() => Selected, ref _selected, value))
                {
                    return;
                }

                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }
        
        public DateTime? CreateDate
        {
            get => _createDate;
            set => SetProperty(() => CreateDate, ref _createDate, value);
        }
        
        public string CreatedBy
        {
            get => _createdBy;
            set => SetProperty(() => CreatedBy, ref _createdBy, value);
        }
        
        public LandedCostSplitModeType LandedCostSplitModeType
        {
            get => _landedCostSplitModeType;
            set => SetProperty(() => LandedCostSplitModeType, ref _landedCostSplitModeType, value);
        }

        public bool DisallowDelete
        {
            get => _disallowDelete;
            set => SetProperty(() => DisallowDelete, ref _disallowDelete, value);
        }

        public void SetSelection(bool value)
        {
            // Writes the field directly and raises only the Selected notification, bypassing
            // SetProperty and with it the parent refresh; the SelectAll setter relies on this to
            // refresh once for all rows.
            _selected = value;
            RaisePropertyChanged(() => Selected, false, true);
        }

        #region Override

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // With no documents, the header keeps its defaults and AllocatedAmount stays 0.
            if (LandedCostDocuments != null && LandedCostDocuments.Count > 0)
            {
                // The header comes from the first document. The parent groups by source order,
                // order type and creator, so those agree across the group; fields outside the
                // grouping key, such as the split mode of a related group, are the first
                // document's.
                var first = LandedCostDocuments.First();
                // A missing source order id shows as 0.
                OrderId = first.FromOrderId ?? 0;
                Number = first.FromOrderNumber;
                OrderType = first.FromOrderType;
                Date = first.FromOrderDate;
                CreateDate = first.CreateDate;
                CreatedBy = first.CreatedBy;
                LandedCostSplitModeType = first.Type;
                // The amount totals the whole group; for example, 10.50 and 4.25 give 14.75.
                AllocatedAmount = LandedCostDocuments.Sum(x => x.Amount);
            }

            return true;
        }

        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            bool res = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

            // A real change not flagged with skipCanExecuteRaise also refreshes the parent's
            // commands.
            if (res && !skipCanExecuteRaise)
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }

            return res;
        }
        
        protected override bool SetProperty<T>(Expression<Func<T>> property, ref T prop, T value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            bool res = base.SetProperty(property, ref prop, value, skipPropertyRaise, skipCanExecuteRaise);

            // The same rule applies to the typed overload, which every property setter here goes
            // through.
            if (res && !skipCanExecuteRaise)
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }

            return res;
        }
        
        #endregion
        
        #region Actions

        private void OpenSourceOrder()
        {
            // Opens the source transaction without awaiting it; Forget lets the command return at
            // once, and the two trailing arguments are passed as null.
            _transactionNavigationHelper.OpenTransaction(OrderType, OrderId, null, null).Forget();
        }

        #endregion
    }
}

/*
 * Presents one production line schedule row: it exposes the row's model fields read-only, with
 * only SchedQty editable. It also derives display values, such as days until shipping and
 * multi-line quantity summaries. Editability depends on which tab the parent list has selected.
 * Selection is reported back to that parent. FillScheduledQty copies the unscheduled quantity into
 * SchedQty when the row can be edited.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using OMS.Resources;
using OMS.Schedule.Common.Models.Enums;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Schedule.Production.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Schedule.Common.Enums;
using OMS.Models.Schedule.Production;
using OMS.Models.Shared.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Base.Interfaces;
using OMS.Schedule.Production.Models;
using MireDex.Client.Utils;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule
{
    public class ProductionLineScheduleListItemViewModel : EditViewModel<ProductionLineScheduleListItemModel>, IBaseSelectableScheduleListItemModel, IIdModel
    {
        #region Fields

        private readonly ProductionSchedulingService _productionSchedulingService;

        private WeakReferenceEx<ProductionLineScheduleListViewModel> _parentViewModel;
        private bool _selected;

        #endregion

        #region Constructors

        public ProductionLineScheduleListItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ProductionSchedulingService productionSchedulingService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _productionSchedulingService = productionSchedulingService;
        }

        #endregion

        #region Commands metadata

        public DelegateCommand FillScheduledQtyCommand => GetCommand(() => FillScheduledQtyCommand, FillScheduledQty);

        #endregion

        #region Properties

        public ProductionLineScheduleListViewModel ParentViewModel
        {
            // Unlike the job item rows, this getter reads Target without a null check on the
            // wrapper.
            get => _parentViewModel.Target;
            set => _parentViewModel = new(value);
        }

        #region Bool properties

        /// <summary>
        /// The setter notifies the parent with this row; SetSelection only updates the flag and
        /// raises the change.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(this); } }

        /// <summary>
        /// Rows are read-only on the Closed and History tabs. With no parent, both comparisons fail
        /// and the row counts as editable.
        /// </summary>
        public bool IsNotEditable => ParentViewModel?.SelectedTab == ProductionLineScheduleTabs.Closed || ParentViewModel?.SelectedTab == ProductionLineScheduleTabs.History;

        /// <summary>
        /// The shipping date is also locked once the row is linked to at least one sale order.
        /// </summary>
        public bool CanNotEditShippingDate => IsNotEditable || LinkedToSaleOrders;

        #endregion

        #region Value properties

        public System.Collections.Generic.IList<long> Ids { get; set; }

        public string SchedulingNumber => Model.SchedulingNumber;

        public string RequestNumber => Model.RequestNumber;

        public string OrderNumbers => Model.OrderNumbers;

        public System.Collections.Generic.IList<OMS.Models.Shared.Base.NameDto> SaleOrders => Model.SaleOrders;

        public bool LinkedToSaleOrders => SaleOrders?.Count > 0;

        public string WorkorderNumber => Model.WorkorderNumber;

        public System.Collections.Generic.IList<OMS.Models.Shared.Base.NameDto> Customers => Model.Customers;

        public string CustomerNames => Model.CustomerNames;

        public string CustomerPo => Model.CustomerPo;

        public string ItemName => Model.ItemName;

        public string Description => Model.Description;

        public string SecondaryDescription => Model.SecondaryDescription;

        public decimal? OrderedQty => Model.OrderedQty;

        public decimal? ShippedQty => Model.ShippedQty;

        public decimal? ReadyToShip => Model.ReadyToShip;

        /// <summary>
        /// The required rule is tied to Selected through IsEnableValidationProperty, so a selected
        /// row is what makes SchedQty required.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(Selected))]
        public decimal? SchedQty
        {
            get => Model.SchedQty;
            set => SetProperty(() => SchedQty, () => Model.SchedQty, Model, value);
        }

        public decimal? UnschedQty => Model.UnschedQty;

        public decimal? ProdQty => Model.ProdQty;

        public System.DateTime? ShippingDate => Model.ShippingDate;

        public string StockStatus => Model.StockStatus;

        public string PurchaseOrderNumber => Model.PurchaseOrderNumber;

        public string ExpectedFromPo => Model.ExpectedFromPo;

        public string UnitOfMeasure => Model.UnitOfMeasure;

        public decimal InProduction => Model.InProduction;

        public System.DateTime? DateRequested => Model.DateRequested;

        public decimal? RequestedQty => Model.RequestedQty;

        public string RequestedUnitOfMeasure => Model.RequestedUnitOfMeasure;

        /// <summary>
        /// TimeSpan.Days keeps only whole days and truncates toward zero. A ship date 1.5 days
        /// ahead gives 1. One 12 hours past gives 0, so it is not yet Overdue. A missing ship date
        /// also gives 0.
        /// </summary>
        public int Due => (Model.ShippingDate - DateTime.Now)?.Days ?? 0;

        public bool Overdue => Due < 0;

        public System.Collections.Generic.IList<OMS.Models.Shared.Base.NameDto> ItemReceipts => Model.ItemReceipts;

        public string WarehouseName => Model.WarehouseName;

        public string ProductionWarehouseName => Model.ProductionWarehouseName;

        public bool CreatedBySaleOrder => Model.CreatedBySaleOrder;

        /// <summary>
        /// Builds one "Name - quantity" line per entry, with the quantity in N0 format. That format
        /// rounds to a whole number and adds culture group separators. Example: entries (A, 1500)
        /// and (B, 20) give "A - 1,500" and "B - 20" on separate lines. A null or empty list gives
        /// null rather than an empty string.
        /// </summary>
        public string NeedToProduceInfo
        {
            get
            {
                if (Model.NeedToProduceList?.Count > 0)
                {
                    var value = string.Empty;
                    foreach (var item in Model.NeedToProduceList)
                    {
                        value += $"{string.Join(" - ", item.Name, item.NeedToProduceQty.ToString("N0"))}\n";
                    }

                    // Each entry appends a trailing newline, so the last one is trimmed to leave
                    // no blank final line.
                    if (value.EndsWith('\n'))
                    {
                        value = value.TrimEnd('\n');
                    }

                    return value;
                }

                return null;
            }
        }

        /// <summary>
        /// Same format as NeedToProduceInfo, built from AvailableList and AvailableQty.
        /// </summary>
        public string AvailableInfo
        {
            get
            {
                if (Model.AvailableList?.Count > 0)
                {
                    var value = string.Empty;
                    foreach (var item in Model.AvailableList)
                    {
                        value += $"{string.Join(" - ", item.Name, item.AvailableQty.ToString("N0"))}\n";
                    }

                    if (value.EndsWith('\n'))
                    {
                        value = value.TrimEnd('\n');
                    }

                    return value;
                }

                return null;
            }
        }

        #endregion

        #endregion

        #region Public methods

        public void SetSelection(bool isSelected)
        {
            _selected = isSelected;
            RaisePropertyChanged(() => Selected);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Example: UnschedQty 40 sets SchedQty to 40 through the property, so the change is raised
        /// and validated. UnschedQty null or 0 leaves SchedQty unchanged, and so does a read-only
        /// tab.
        /// </summary>
        private void FillScheduledQty()
        {
            if (IsNotEditable)
            {
                return;
            }

            if (UnschedQty is null or <= 0)
            {
                return;
            }

            SchedQty = UnschedQty;
        }

        #endregion

        #region ISelectableModel realization

        /// <summary>
        /// Maps the interface's Id onto this class's Id in both directions.
        /// </summary>
        long? IIdModel.Id
        {
            get => Id;
            set => Id = value;
        }

        #endregion
    }
}

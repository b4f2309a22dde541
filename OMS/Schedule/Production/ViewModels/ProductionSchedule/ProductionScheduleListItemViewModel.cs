using System;
using System.Collections.Generic;
using MireDex.Client.ViewModels;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Schedule.Production.Models;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Navigation;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule
{
    /// <summary>
    /// One row of the production schedule list; wraps a ProductionScheduleListModel, plus holds grouping
    /// and daily capacity info set by the parent list.
    /// </summary>
    public class ProductionScheduleListItemViewModel : NotificationObject, IBaseSelectableScheduleListItemModel
    {
        private bool _selected;
        private bool _firstItemInGroup;
        private bool _lastItemInGroup;
        private IList<PerformerDayCapacityInfoModel> _performersInfo;
        private IList<Common.Models.ZoneDayInfoModel> _zonesInfo;
        private WeakReferenceEx<ProductionScheduleViewModel> _parentViewModel;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        public ProductionScheduleListItemViewModel(ProductionScheduleListModel model, ProductionScheduleViewModel parentViewModel,
            ITransactionNavigationHelper transactionNavigationHelper)
        {
            Model = model;
            ParentViewModel = parentViewModel;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public ProductionScheduleListModel Model { get; }
        public ProductionScheduleViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<ProductionScheduleViewModel>(value); }
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); } }
        public long Id => Model.Id.GetValueOrDefault();
        public IList<long> Ids { get => Model.Ids; set => SetProperty(() => Ids, () => Model.Ids, Model, value); }
        public decimal? InProd { get => Model.InProd; set => SetProperty(() => InProd, () => Model.InProd, Model, value); }
        public InventoryAvailabilityType InventoryAvailability { get => Model.InventoryAvailability; set => SetProperty(() => InventoryAvailability, () => Model.InventoryAvailability, Model, value); }
        public bool UnRead { get => Model.UnRead; set => SetProperty(() => UnRead, () => Model.UnRead, Model, value); }

        public void SetSelection(bool isSelected)
        {
            _selected = isSelected;
            RaisePropertyChanged(() => Selected);
        }

        public bool FirstItemInGroup
        {
            get => _firstItemInGroup;
            set
            {
                _firstItemInGroup = value;
                RaisePropertyChanged(() => FirstItemInGroup);
            }
        }
        public bool LastItemInGroup
        {
            get => _lastItemInGroup;
            set
            {
                _lastItemInGroup = value;
                RaisePropertyChanged(() => LastItemInGroup);
            }
        }
        public DateTime? GroupDate { get; set; }
        public IList<PerformerDayCapacityInfoModel> PerformersInfo
        {
            get => _performersInfo;
            set
            {
                _performersInfo = value;
                RaisePropertyChanged(() => PerformersInfo);
            }
        }
        public IList<Common.Models.ZoneDayInfoModel> ZonesInfo
        {
            get => _zonesInfo;
            set
            {
                _zonesInfo = value;
                RaisePropertyChanged(() => ZonesInfo);
            }
        }
    }
}

/*
 * Groups the plan rows for one date and keeps a running per-performer capacity summary for them.
 * The constructor wraps each plan item in a container-resolved ProductionSchedulingPlanViewModel
 * that points back to this group. It also sums the quantities of already saved items per performer
 * id. UpdatePerformersInfos combines those saved totals with the quantities of editable rows into
 * PerformerDayInfos, drops performers left at zero and asks the parent panel to re-evaluate its
 * commands. Both this group's link to its panel and each row's link back to the group are weak
 * references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Schedule.Common.Models;
using OMS.Schedule.Production.Models;
using OMS.Schedule.Production.Models.Scheduling;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.StartProductionPanel;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Schedule.Common.SchedulingPanel;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.SchedulePanel;

public class ProductionSchedulingGroupItemViewModel : NotificationObject
{
    private IList<ProductionSchedulingPlanViewModel> _planItems;
    private ObservableRangeCollection<PerformerDayCapacityInfoViewModel> _performerDayInfos;
    /// <summary>
    /// Saved quantity per performer id, filled once in the constructor and only read afterwards; it
    /// is the base that UpdatePerformersInfos starts from on every call.
    /// </summary>
    private readonly Dictionary<long, decimal> _performerSavedInfo;
    private WeakReferenceEx<SchedulingPanelViewModel> _parentViewModel;

    public ProductionSchedulingGroupItemViewModel(ProductionPlanSchedulingModel model, SchedulingPanelViewModel parentViewModel)
    {
        Model = model;
        ParentViewModel = parentViewModel;

        // Each row gets its Model and parent before Initialize runs; Initialize is started without
        // being awaited, so construction does not wait for it to finish.
        _planItems = model.PlanItems.Select(x =>
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ProductionSchedulingPlanViewModel>();
            viewModel.Model = x;
            viewModel.ParentViewModel = this;
            viewModel.Initialize().Forget();
            return viewModel;
        }).ToList();

        _performerSavedInfo = new Dictionary<long, decimal>();

        // Only saved (not new) items with a performer id are counted, e.g. two saved items for
        // performer 7 with quantities 3 and 5 give the entry 7 → 8.
        foreach (var item in model.PlanItems.Where(x => !x.IsNew && x.Performer?.Id != null).ToList())
        {
            if (_performerSavedInfo.ContainsKey(item.Performer.Id.Value))
            {
                _performerSavedInfo[item.Performer.Id.Value] += item.Qty;
            }
            else
            {
                _performerSavedInfo.Add(item.Performer.Id.Value, item.Qty);
            }
        }

        // Runs last because it reads _performerSavedInfo and PlanItems, which must already be
        // filled.
        UpdatePerformersInfos();
    }

    public ProductionPlanSchedulingModel Model { get; }

    public SchedulingPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SchedulingPanelViewModel>(value);
    }

    public DateTime Date
    {
        get => Model.Date;
        set => SetProperty(() => Date, () => Model.Date, Model, value);
    }

    public ObservableRangeCollection<PerformerDayCapacityInfoViewModel> PerformerDayInfos => _performerDayInfos;

    public IList<ZoneDayInfoModel> ZoneInfos
    {
        get => Model.ZoneInfos;
        set => SetProperty(() => ZoneInfos, () => Model.ZoneInfos, Model, value);
    }

    public IList<ProductionSchedulingPlanViewModel> PlanItems => _planItems;

    public void UpdatePerformersInfos()
    {
        // The collection is created and seeded only on the first call; later calls reuse it and
        // only update or add entries.
        if (PerformerDayInfos == null)
        {
            _performerDayInfos = new ObservableRangeCollection<PerformerDayCapacityInfoViewModel>();

            if (_performerSavedInfo?.Count > 0)
            {
                foreach (var id in _performerSavedInfo.Keys)
                {
                    // Name and capacity come from the first row with that performer id; a saved id
                    // with no matching row gets no entry here.
                    var performer = PlanItems?.FirstOrDefault(x => x.Performer?.Id == id)?.Performer;

                    if (performer != null)
                    {
                        PerformerDayInfos.Add(new PerformerDayCapacityInfoViewModel(new PerformerDayCapacityInfoModel
                        {
                            Id = performer.Id,
                            Name = performer.Name,
                            Capacity = performer.Capacity.Value
                        }));
                    }
                }
            }
        }

        // Every call resets used capacity to the saved total (0 when the performer has none), so
        // editable quantities below are added to a fresh base instead of piling up across calls.
        foreach (var item in PerformerDayInfos)
        {
            item.UsedCapacity = _performerSavedInfo.ContainsKey(item.Id.Value) ? _performerSavedInfo[item.Id.Value] : 0;
        }

        // Only editable rows with a performer and a quantity add. For example, saved 8 for
        // performer 7 plus a new row of 4 for performer 7 gives 12, and a new row of 2 for
        // performer 9 adds a new entry with 2.
        foreach (var item in PlanItems.Where(x => x.CanEdit && x.Performer != null && x.Qty != null))
        {
            var performerInfoItem = PerformerDayInfos.FirstOrDefault(x => x.Id == item.Performer.Id);

            if (performerInfoItem != null)
            {
                performerInfoItem.UsedCapacity += item.Qty.Value;
            }
            else
            {
                PerformerDayInfos.Add(new PerformerDayCapacityInfoViewModel(new PerformerDayCapacityInfoModel
                {
                    Id = item.Performer.Id,
                    Name = item.Performer.Name,
                    Capacity = item.Performer.Capacity.Value,
                    UsedCapacity = item.Qty.Value
                }));
            }
        }

        // Entries left at zero are removed, e.g. performer 9 after its only new row is switched to
        // another performer, since its reset base is 0.
        var removeItems = PerformerDayInfos.Where(x => x.UsedCapacity == 0).ToList();
        PerformerDayInfos.RemoveRange(removeItems);

        ParentViewModel.RaiseCanExecuteChanged();
    }
}

/*
 * Drives the production scheduling panel. InitData loads the scheduling infos for FilterIds. The
 * availability checks and ViewNextDays then send those infos to ProductionSchedulingService and
 * turn each returned per-date model into a ProductionSchedulingGroupItemViewModel in Items. When
 * the service rejects a request with CheckPlanAvailabilityOutOfSchedulingException, the user is
 * told, and SchedulingInfoItems is replaced by the infos carried in the exception while Items is
 * left unchanged. Schedule sends only the editable rows that have a positive quantity. CanSchedule
 * requires every row of every group to validate.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core;
using OMS.Remote.Services.Schedule.Common;
using OMS.Schedule.Production.Models.Scheduling;
using OMS.Schedule.Production.Services;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.StartProductionPanel;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Schedule.Common.SchedulingPanel;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.ViewModels.Core.Helpers;
using ApiException = OMS.Utils.Exceptions.RequestException;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.SchedulePanel;

public class ProductionSchedulingPanelViewModel : SchedulingPanelViewModel
{
    private readonly ProductionSchedulingService _productionSchedulingService;
    private readonly MessageDialog _messageDialog;
    /// <summary>
    /// Null until a check or ViewNextDays returns, and again after ClearDataInternal; each
    /// successful request replaces the whole collection rather than merging into it.
    /// </summary>
    private ObservableRangeCollection<ProductionSchedulingGroupItemViewModel> _items;
    private ObservableRangeCollection<SchedulingInfoViewModel> _schedulingInfoItems;

    public ProductionSchedulingPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, ScheduleService scheduleService, ProductionSchedulingService productionSchedulingService,
        MessageDialog messageDialog)
        : base(validationManager, viewParams, navigationManager, messenger, scheduleService)
    {
        _productionSchedulingService = productionSchedulingService;
        _messageDialog = messageDialog;
    }

    public DelegateCommand ViewNextDaysCommand => GetCommand(() => ViewNextDaysCommand, ViewNextDays);

    public ObservableRangeCollection<ProductionSchedulingGroupItemViewModel> Items
    {
        get => _items;
        private set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    /// <summary>
    /// The scheduling infos the panel plans for (editable), loaded for the ids it was opened with.
    /// </summary>
    public ObservableRangeCollection<SchedulingInfoViewModel> SchedulingInfoItems
    {
        get => _schedulingInfoItems;
        set
        {
            _schedulingInfoItems = value;
            RaisePropertyChanged(() => SchedulingInfoItems);
        }
    }

    /// <summary>
    /// The method is async void, so every failure must be caught here; an unhandled one would not
    /// reach any caller.
    /// </summary>
    protected override async void CheckAvailabilityByProduction()
    {
        try
        {
            var response = await _productionSchedulingService.CheckPlanAvailabilityByProduction(new PlanSchedulingFilter
            {
                ScheduleInfos = SchedulingInfoItems.Select(x => x.Model).ToList()
            });

            Items = new ObservableRangeCollection<ProductionSchedulingGroupItemViewModel>(response.Select(x => new ProductionSchedulingGroupItemViewModel(x, this)));
        }
        catch (ApiException exception) when (exception.ExceptionInfo is CheckPlanAvailabilityOutOfSchedulingException checkPlanAvailabilityOutOfSchedulingException)
        {
            // The rejected check leaves Items as it was; only the scheduling infos are swapped for
            // the ones the service returned, so the next check runs with them.
            _messageDialog.Show(Resources.Dictionary.ScheduleConfirmMoveDateAfter + Environment.NewLine + Resources.Dictionary.ScheduleConfirmMoveDateAfterContent, Resources.Dictionary.Schedule, MessageBoxButton.OK);

            SchedulingInfoItems = new ObservableRangeCollection<SchedulingInfoViewModel>(checkPlanAvailabilityOutOfSchedulingException.Items.ScheduleInfos.Select(x => new SchedulingInfoViewModel(x, this)));
        }
        catch (Exception exception)
        {
            _messageDialog.Show(exception);
        }
    }

    /// <summary>
    /// Same flow as the production check, but through the shipping-based service call.
    /// </summary>
    protected override async void CheckAvailabilityByShipping()
    {
        try
        {
            var response = await _productionSchedulingService.CheckPlanAvailabilityByShipping(new PlanSchedulingFilter
            {
                ScheduleInfos = SchedulingInfoItems.Select(x => x.Model).ToList()
            });

            Items = new ObservableRangeCollection<ProductionSchedulingGroupItemViewModel>(response.Select(x => new ProductionSchedulingGroupItemViewModel(x, this)));
        }
        catch (ApiException exception) when (exception.ExceptionInfo is CheckPlanAvailabilityOutOfSchedulingException checkPlanAvailabilityOutOfSchedulingException)
        {
            _messageDialog.Show(Resources.Dictionary.ScheduleConfirmMoveDateAfter + Environment.NewLine + Resources.Dictionary.ScheduleConfirmMoveDateAfterContent, Resources.Dictionary.Schedule, MessageBoxButton.OK);

            SchedulingInfoItems = new ObservableRangeCollection<SchedulingInfoViewModel>(checkPlanAvailabilityOutOfSchedulingException.Items.ScheduleInfos.Select(x => new SchedulingInfoViewModel(x, this)));
        }
        catch (Exception exception)
        {
            _messageDialog.Show(exception);
        }
    }

    protected override bool CanSchedule()
    {
        // Null Items gives false through the == true comparison, while an empty Items gives true,
        // since All over no groups is true.
        return Items?.All(x => x.PlanItems.All(c => c.Validate() == ValidationResult.Successful)) == true;
    }

    protected override async void Schedule()
    {
        try
        {
            // Saved rows (CanEdit false) are not sent again, and a row with a null or zero Qty
            // fails the lifted z.Qty > 0 test and is dropped. A date group whose rows all drop is
            // still sent, with an empty list.
            await _productionSchedulingService.SchedulePlan(new PlanSchedulingFilter
            {
                ScheduleInfos = SchedulingInfoItems.Select(x => x.Model).ToList(),
                PlanSchedulingModel = Items.Select(x => new ProductionPlanSchedulingModel
                {
                    Date = x.Date,
                    PlanItems = x.PlanItems.Where(z => z.CanEdit && z.Qty > 0).Select(c => c.Model).ToList()
                }).ToList()
            });

            // Clearing and closing happen only after the request succeeds; on failure the catch
            // leaves the data in place so the user can try again.
            ClearData();
            ClosePanel();
            _messageDialog.Show(Resources.Dictionary.ScheduleSaven, Resources.Dictionary.Schedule, MessageBoxButton.OK);
        }
        catch (Exception exception)
        {
            _messageDialog.Show(exception);
        }
    }

    protected override void ClearDataInternal()
    {
        base.ClearDataInternal();
        // Items is reset after the base clear, so CanSchedule returns false until new availability
        // is loaded.
        Items = null;
    }

    protected override async Task InitData(object param)
    {
        await base.InitData(param);
        // Awaits the base first, then loads the infos for FilterIds and wraps each one in a
        // SchedulingInfoViewModel.
        SchedulingInfoItems = new ObservableRangeCollection<SchedulingInfoViewModel>((
            await _scheduleService.LoadProductionRequestsSchedulingInfo(FilterIds)).Select(x => new SchedulingInfoViewModel(x, this)));
    }

    /// <summary>
    /// Loads the scheduling infos of the panel's ids again; false when they could not be loaded.
    /// </summary>
    private async Task<bool> Refresh()
    {
        try
        {
            var infos = await _scheduleService.LoadProductionRequestsSchedulingInfo(FilterIds);
            if (infos == null)
                return false;

            SchedulingInfoItems = new ObservableRangeCollection<SchedulingInfoViewModel>(infos.Select(x => new SchedulingInfoViewModel(x, this)));
            return true;
        }
        catch (Exception exception)
        {
            _messageDialog.Show(exception);
            return false;
        }
    }

    /// <summary>
    /// Clears the dates the availability was checked for, so a new check starts from a new date.
    /// </summary>
    private void ClearCheckAvailability()
    {
        // Clears both checked dates, so neither the production nor the shipping date still appears
        // to match the groups now shown.
        SetProductionDate(null);
        SetShippingDate(null);
    }

    private async void ViewNextDays()
    {
        // Infos are reloaded before asking for the next days; if that fails or returns null, the
        // request is not sent and Items stays as it was.
        if (!await Refresh())
            return;

        try
        {
            var response = await _productionSchedulingService.ViewNextPlanningByProduction(new PlanSchedulingFilter
            {
                ScheduleInfos = SchedulingInfoItems.Select(x => x.Model).ToList()
            });

            Items = new ObservableRangeCollection<ProductionSchedulingGroupItemViewModel>(response.Select(x => new ProductionSchedulingGroupItemViewModel(x, this)));

            ClearCheckAvailability();
        }
        catch (ApiException exception) when (exception.ExceptionInfo is CheckPlanAvailabilityOutOfSchedulingException checkPlanAvailabilityOutOfSchedulingException)
        {
            _messageDialog.Show(Resources.Dictionary.ScheduleConfirmMoveDateAfter + Environment.NewLine + Resources.Dictionary.ScheduleConfirmMoveDateAfterContent, Resources.Dictionary.Schedule, MessageBoxButton.OK);

            SchedulingInfoItems = new ObservableRangeCollection<SchedulingInfoViewModel>(checkPlanAvailabilityOutOfSchedulingException.Items.ScheduleInfos.Select(x => new SchedulingInfoViewModel(x, this)));
        }
        catch (Exception exception)
        {
            _messageDialog.Show(exception);
        }
    }
}

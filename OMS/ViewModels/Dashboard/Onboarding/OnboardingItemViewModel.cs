/*
 * Represents one onboarding plan entry on the dashboard. It holds the plan DTO, a description, two
 * panel flags and the set of visible columns. Its FilterFunction is called by the detail panel to
 * narrow each page query for a given value type. A show-panel command on it is passed up two
 * parent levels to the view model that opens the detail panel.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Models.Shared.Enums.Onboarding;
using OMS.Models.Shared.OnboardingPlan;
using OMS.Remote.Services;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using System.Threading;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Dashboard.Onboarding
{
    public class OnboardingItemViewModel : BaseViewModel
    {
        private readonly DashboardService _dashboardService;
        private OnboardingValueType _type;
        private OnboardingPlanResultModel _result;
        private CancellationTokenSource _cts;

        public OnboardingItemViewModel(NavigationManager navigationManager, Messenger messenger, MireDex.Client.Utils.ViewParams viewParams, DashboardService dashboardService)
            : base(navigationManager, messenger, viewParams)
        {
            _dashboardService = dashboardService;
        }

        #region Commands

        public DelegateCommand ShowOnboardingItemsPanelCommand => GetCommand<DelegateCommand, object[]>(() => ShowOnboardingItemsPanelCommand, ShowOnboardingItemsPanel);

        #endregion

        public OnboardingBlockViewModel ParentViewModel { get; set; }
        public OnboardingPlanDto Item { get; set; }
        public string Description { get; set; }

        public bool CountPanelEnabled { get; set; }

        public bool IncorrectCountPanelEnabled { get; set; }

        /// <summary>
        /// May be null. The detail panel checks for null before calling it with a filter whose
        /// Skip, Take and Category are already set.
        /// </summary>
        public Action<OnboardingPlanFilterModel, OnboardingValueType> FilterFunction { get; set; }

        public HashSet<string> VisibleColumns { get; set; }

        public OnboardingValueType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public OnboardingPlanResultModel Result
        {
            get { return _result; }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
           return true;
        }

        protected override Task RefreshDataInternal(bool externalRefresh = false)
        {
            // Forget starts initialization without awaiting it, so the base refresh runs right
            // away and does not wait for it to finish.
            InitializeInternal().Forget();

            return base.RefreshDataInternal(externalRefresh);
        }

        private void ShowOnboardingItemsPanel(object param)
        {
            // Needs ParentViewModel and its own ParentViewModel to be set. The param is passed on
            // as is.
            ParentViewModel.ParentViewModel.ShowOnboardingItemsPanel(param);
        }
    }
}

/*
 * Hosts a profit-and-loss view model inside an invoice's cost screen. During initialization it
 * resolves a new InvoiceProfitAndLossViewModel from the dependency container and hands it both
 * this view model and the parent invoice view model. It then starts the child's initialization
 * without awaiting it and raises a change notification so bindings pick the child up. Once the
 * child exists, refreshes go to the child, and destroying this view model also destroys and
 * releases the child.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Invoice.Edit;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Invoice.Cost
{
    public class InvoiceCostViewModel : EditViewModel
    {
        #region "Ctor"

        public InvoiceCostViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {

        }

        #endregion

        #region Properties

        InvoiceProfitAndLossViewModel _profitAndLoss;

        /// <summary>
        /// Holds the parent invoice only weakly, so this view model does not keep it alive;
        /// ParentViewModel returns null when the target is gone or was never set.
        /// </summary>
        private WeakReferenceEx<InvoiceViewModel> _parentViewModel;

        public InvoiceViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<InvoiceViewModel>(value); }
        }

        public InvoiceProfitAndLossViewModel ProfitAndLoss { get => _profitAndLoss; }

        #endregion

        #region Overrides

        protected override async System.Threading.Tasks.Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Writes the current Id back under the same "Id" key that InitViewParamsInternal reads
            // it from.
            ViewParams["Id"] = Id;

            _profitAndLoss = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceProfitAndLossViewModel>();

            _profitAndLoss.ParentViewModel = this;
            _profitAndLoss.InvoiceView = ParentViewModel;

            // Not awaited, so InitializeInternal returns true before the child has finished
            // initializing.
            _profitAndLoss.Initialize().Forget();

            RaisePropertyChanged(() => ProfitAndLoss);

            return true;
        }

        protected override void InitViewParamsInternal()
        {
            Id = ViewParams.Get<long?>("Id");
        }

        protected override Task RefreshDataInternal(bool externalRefresh = false)
        {
            // Before InitializeInternal creates the child, the base refresh runs; afterwards only
            // the child is refreshed and the base refresh is skipped.
            if (ProfitAndLoss != null)
            {
                return ProfitAndLoss.RefreshData();
            }

            return base.RefreshDataInternal(externalRefresh);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            _profitAndLoss?.Destroy();
            // Cleared so a later RefreshDataInternal falls back to the base refresh instead of
            // calling the destroyed child.
            _profitAndLoss = null;
        }

        #endregion
    }
}

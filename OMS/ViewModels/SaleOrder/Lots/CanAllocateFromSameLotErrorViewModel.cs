/*
 * Shows a dialog for a failed same-lot allocation check and turns the user's choice into a window
 * close result. InitializeInternal reads the input model from ViewParams under "InputModel", keeps
 * it as Model, and copies its DetailedInfo rows into LotsInfo sorted by Index. Each of the three
 * handlers closes the passed window through NavigationManager with its own result: Yes for
 * auto-allocate, No for view details, and Cancel for dismissal. The caller branches on that
 * MessageBoxResult.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using OMS.Models.Shared.SaleOrder.Lots;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Lots.Models;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers.Messenger;

using MireDex.Client.Utils;


namespace OMS.ViewModels.SaleOrder.Lots
{
    public class CanAllocateFromSameLotErrorViewModel : EditViewModel<CanAllocateFromSameLotErrorModel>
    {
        private ObservableRangeCollection<CanAllocateSaleOrderItemsFromSameLotItemResult> _lotsInfo;


        public CanAllocateFromSameLotErrorViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }


        public DelegateCommand YesAutoAllocateCommand => GetCommand<DelegateCommand, BaseChildControl>
           (() => YesAutoAllocateCommand, YesAutoAllocate);

        public DelegateCommand NotViewDetailsCommand => GetCommand<DelegateCommand, BaseChildControl>
            (() => NotViewDetailsCommand, NotViewDetails);



        public string ErrorMessage => Model.ErrorMessage;

        public ObservableRangeCollection<CanAllocateSaleOrderItemsFromSameLotItemResult> LotsInfo
        {
            get => _lotsInfo;
            // Unlike the SetProperty setters elsewhere, this raises no change notification;
            // InitializeInternal assigns it.
            set => _lotsInfo = value;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var model = ViewParams.Get<CanAllocateFromSameLotErrorModel>("InputModel");

            Model = model;

            // Throws if the input model, its Model or DetailedInfo is null; rows are sorted
            // ascending by Index, so indexes 3, 1, 2 display as 1, 2, 3.
            LotsInfo = new ObservableRangeCollection<CanAllocateSaleOrderItemsFromSameLotItemResult>(Model.Model.DetailedInfo.OrderBy(x => x.Index).ToList());

            return true;
        }


        /// <summary>
        /// Only this path sets IsCancel, so the caller can tell a dismissal apart from the No
        /// choice.
        /// </summary>
        protected override void Cancel(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new CloseParameter
            {
                IsCancel = true,
                Result = MessageBoxResult.Cancel
            });
        }


        private void YesAutoAllocate(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = MessageBoxResult.Yes
            });
        }


        private void NotViewDetails(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = MessageBoxResult.No,
            });
        }
    }
}

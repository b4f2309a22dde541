/*
 * Wraps one campaign list DTO as a selectable row of the campaign list. The Selected setter stores
 * the flag and then calls the parent list's SelectionChanged, so the list's select-all state and
 * command availability follow each row. SetSelected changes only the flag and its change notice.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DiscountCampaign
{
    public class DiscountCampaignListItemViewModel : BaseViewModel, IBaseListItemModel, ISelectableItemViewModel
    {
        public DiscountCampaignListItemViewModel(
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }

        /// <summary>
        /// Held weakly, and the getter returns the Target. When no parent is set, selection changes
        /// are not reported.
        /// </summary>
        private WeakReferenceEx<DiscountCampaignListViewModel> _parentViewModel;

        public DiscountCampaignListViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<DiscountCampaignListViewModel>(value);
            }
        }

        private DiscountCampaignListItemDto _model;
        public DiscountCampaignListItemDto Model
        {
            get { return _model; }
            set { _model = value; RaisePropertyChanged(() => Model); }
        }
        public long? Id
        {
            // Reads and writes go straight through Model, so Model must be assigned before Id is
            // used. The list assigns Model right after resolving the row.
            get => Model.Id;
            set => Model.Id = value;
        }

        private bool _selected;
        public bool Selected
        {
            get { return _selected; }
            set { SetSelected(value); ParentViewModel?.SelectionChanged(); }
        }

        /// <summary>
        /// Unlike the Selected setter, this method does not call the parent list.
        /// </summary>
        public void SetSelected(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }
}

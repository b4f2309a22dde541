/*
 * Shows a searchable list of gift cards with a number filter. ApplySearchParams copies the filter
 * text into the request's Name field. Each row is wrapped in a GiftCardListItemViewModel resolved
 * from the dependency locator. The create dialog reloads the list when it closes. Messenger
 * notifications keep the Active flag of listed rows current between searches. The subscription is
 * made in AttachEvents and removed in DestroyInternal, so the list stops reacting once destroyed.
 */
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.GiftCards;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.GiftCards;

namespace OMS.ViewModels.SaleOrder.PointOfSale.GiftCards;

public class GiftCardListViewModel : ListViewModel<GiftCardListDto, NameFilter, GiftCardListItemViewModel>
{
    private string _number;

    public GiftCardListViewModel(ViewParams viewParams, GiftCardService service, NavigationManager navigationManager, Messenger messenger) 
        : base(viewParams, service, navigationManager, messenger)
    {
    }

    public string Number { get => _number; set { _number = value; RaisePropertyChanged(() => Number); } }

    protected override void ApplySearchParams()
    {
        Filter.Name = Number;
    }

    protected override async void ShowEditDialog()
    {
        // Opens the gift card dialog with no model. The refresh afterwards runs whatever the
        // dialog returns and is not awaited.
        await new DialogControl<object>(typeof(GiftCardEditDialog))
            .ShowDialog<object>(null, Resources.Dictionary.t_GiftCard);

        RefreshData().Forget();
    }

    /// <summary>
    /// Clearing the field must raise the change itself, since the field is written directly and
    /// not through the setter.
    /// </summary>
    protected override async Task ClearFilter()
    {
        _number = null;
        RaisePropertyChanged(() => Number);

        await Search();
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();

        Messenger.Register<GiftCardDto>(EventMessageTypes.GiftCardChanged, GiftCardChanged, this);
    }

    protected override IEnumerable<GiftCardListItemViewModel> MapSearchResultToItems(IEnumerable<GiftCardListDto> items)
    {
        foreach (var item in items)
        {
            // Rows are created lazily as the sequence is enumerated, each taking the search result
            // as its Model.
            var itemVm = DependencyLocatorBase.Resolve<GiftCardListItemViewModel>();
            itemVm.Model = item;
            yield return itemVm;
        }
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
            
        Messenger.Unregister(EventMessageTypes.GiftCardChanged, this);
    }

    private void GiftCardChanged(GiftCardDto giftCard)
    {
        // Only the first row with a matching Id is touched, and only Active is copied. Cards not
        // in the current page are ignored, and other fields such as OpenBalance stay unchanged
        // until the next search.
        var item = Items.FirstOrDefault(x => x.Id == giftCard.Id);
        if (item != null)
        {
            item.Active = giftCard.Active;
        }
    }
}

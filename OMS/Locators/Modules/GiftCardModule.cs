/*
 * Registers gift card support: the repository behind IGiftCardRepository, the edit, list and
 * bulk-create view models, and GiftCardService as a concrete type.
 */
using MireDex.Common.IoC;
using OMS.Client.Data.Repositories;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Remote.Services;
using OMS.ViewModels.SaleOrder.PointOfSale.GiftCards;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class GiftCardModule : IIocModule
{
    public void Register(Container container)
    {
        // Consumers ask for IGiftCardRepository to get a GiftCardRepository.
        container.Register<IGiftCardRepository, GiftCardRepository>();

        container.Register<GiftCardEditViewModel>();
        container.Register<GiftCardListViewModel>();
        container.Register<GiftCardBulkCreateViewModel>();
        container.Register<GiftCardBulkCreateItemViewModel>();

        container.Register<GiftCardService>();
    }
}

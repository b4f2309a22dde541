using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.ViewModels.Crm.DetailedPanels;

/// <summary>
/// Decides where an order for a CRM document goes: into its last related sale order, or into a
/// new, empty sale order made by the factory given at construction.
/// </summary>
public class LastSaleOrderHandlerDialogViewModel
{
    private readonly Func<Task> _createEmptySaleOrder;

    /// <param name="createEmptySaleOrder">Called only when a new, empty sale order is to be started.</param>
    public LastSaleOrderHandlerDialogViewModel(Func<Task> createEmptySaleOrder)
    {
        _createEmptySaleOrder = createEmptySaleOrder;
    }

    /// <summary>
    /// Name of the <see cref="EventMessageTypes"/> member its opener names for the last sale order;
    /// not sent, since no sale order editor registers it.
    /// </summary>
    public string LastSaleOrderAddedMessage { get; set; }

    /// <summary>
    /// The last related sale order; null or 0 when there is none.
    /// </summary>
    public long? OrderId { get; set; }

    /// <summary>
    /// The document the sale order belongs to.
    /// </summary>
    public long? RelatedOrderId { get; set; }

    public CustomerTypeDto CustomerType { get; private set; }

    public OrderBrandInfoDialogEditModel OrderBrandInfoEditModel { get; private set; }

    /// <summary>
    /// With no last sale order, or when a new one is asked for, the factory starts a new order.
    /// Otherwise the user chooses: Yes opens the last sale order, No starts a new one.
    /// </summary>
    public async Task Show(bool createNew, CustomerTypeDto customerType, OrderBrandInfoDialogEditModel orderBrandInfoEditModel)
    {
        CustomerType = customerType;
        OrderBrandInfoEditModel = orderBrandInfoEditModel;

        if (createNew || OrderId is null or 0)
        {
            await _createEmptySaleOrder();
            return;
        }

        var useLastSaleOrder = await DependencyLocatorBase.Resolve<MessageDialog>()
            .ShowYesNoQuestion("Open the last sale order? Answer No to start a new sale order.", "Sale Order");

        if (!useLastSaleOrder)
        {
            await _createEmptySaleOrder();
            return;
        }

        // Nothing of the document is sent to the order: no sale order editor waits for LastSaleOrderAddedMessage.
        await DependencyLocatorBase.Resolve<ITransactionNavigationHelper>().OpenTransaction(BusinessObjectType.SaleOrder, OrderId);
    }
}

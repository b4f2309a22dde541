/*
 * Registers the customer statement creation view models and the customer hold history mapper, each
 * as a concrete type under the container's default lifestyle.
 */
using MireDex.Common.IoC;
using OMS.Remote.Mappers.Customer;
using OMS.ViewModels.Customer.CustomerStatements;
using SimpleInjector;

namespace OMS.Locators.Modules
{
    public class CustomerModule : IIocModule
    {
        public void Register(Container container)
        {
            container.Register<CreateCustomerStatementViewModel>();
            container.Register<CreateCustomerStatementCustomerViewModel>();

            container.Register<CustomerHoldHistoryMapper>();
        }
    }
}

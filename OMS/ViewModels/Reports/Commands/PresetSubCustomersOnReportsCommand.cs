/*
 * Fills a customer report view model's CustomerIds from its selected customer. It returns true
 * only when the ids come from the customer service's tree lookup for a parent customer.
 */
using OMS.Managers.Core;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Customer;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.Commands
{
    public class PresetSubCustomersOnReportsCommand : AsyncCommandBase<ICustomerReportViewModel, bool>
    {
        private readonly CustomerService _customerService;

        public PresetSubCustomersOnReportsCommand(CustomerService customerService)
        {
            _customerService = customerService;
        }

        protected override async Task<bool> ExecuteInternalAsync(ICustomerReportViewModel viewModel)
        {
            // With no selection, or a selected customer without an Id, the filter is reset to an
            // empty list and the result is false.
            if (viewModel.SelectedCustomer is null || viewModel.SelectedCustomer.Id is null)
            {
                viewModel.CustomerIds = new List<long>();
                return false;
            }

            // A non-parent customer filters on itself alone: Id 42 gives [42] and returns false. A
            // parent is expanded by LoadCustomerTreeByParent using its Id.
            if (!viewModel.SelectedCustomer.IsParent)
            {
                viewModel.CustomerIds = new List<long> { viewModel.SelectedCustomer.Id.Value };
                return false;
            }
            viewModel.CustomerIds = await _customerService.LoadCustomerTreeByParent(viewModel.SelectedCustomer.Id.Value, true);
            return true;
        }
    }
}

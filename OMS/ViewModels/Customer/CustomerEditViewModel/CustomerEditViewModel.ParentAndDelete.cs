// Members CustomerEditViewModel.EmailTemplates.cs calls (parent customer info, delete flow).
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Models.Customer;
using OMS.Managers.Core;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
    public partial class CustomerEditViewModel
    {
        private ParentCustomerInfoModel _parentCustomerInfo;
        private List<ParentCustomerDiscountModel> _availableParentDiscounts;
        private Dictionary<string, string> _customPropertyValues;
        private DeleteCustomerCommand _deleteModelCommand;

        /// <summary>
        /// What the selected parent customer passes on; null while no parent is chosen.
        /// </summary>
        public ParentCustomerInfoModel ParentCustomerInfo { get => _parentCustomerInfo; set => SetProperty(() => ParentCustomerInfo, ref _parentCustomerInfo, value); }

        /// <summary>
        /// The discounts the parent customer makes available to this customer.
        /// </summary>
        public List<ParentCustomerDiscountModel> AvailableParentDiscounts { get => _availableParentDiscounts; set => SetProperty(() => AvailableParentDiscounts, ref _availableParentDiscounts, value); }

        /// <summary>
        /// This customer's custom property values, by property name.
        /// </summary>
        public Dictionary<string, string> CustomPropertyValues { get => _customPropertyValues; set => SetProperty(() => CustomPropertyValues, ref _customPropertyValues, value); }

        /// <summary>
        /// Documents attached to this customer before it was saved.
        /// </summary>
        public List<CustomerAttachedDocumentModel> CustomerAttachedDocuments { get; set; }

        /// <summary>
        /// Documents attached to orders of this customer.
        /// </summary>
        public List<CustomerAttachedDocumentModel> ExistingCustomerOrderDocuments { get; set; }

        /// <summary>
        /// The customer exists only in this form: it was never saved.
        /// </summary>
        private bool IsExistNew => Model?.Id == null;

        /// <summary>
        /// Deletes the customer on the server.
        /// </summary>
        private DeleteCustomerCommand DeleteModelCommand => _deleteModelCommand ??= new DeleteCustomerCommand(_customerService);

        private Task<ParentCustomerInfoModel> GetParentCustomerInfoAsync(long? parentId) => _customerService.GetParentCustomerInfo(parentId);

        /// <summary>
        /// The parent's values replace this customer's values of the same name; other values stay.
        /// </summary>
        private void SetParentCustomerCustomPropertyValues(Dictionary<string, string> values)
        {
            var result = CustomPropertyValues != null ? new Dictionary<string, string>(CustomPropertyValues) : new Dictionary<string, string>();

            foreach (var pair in values ?? new Dictionary<string, string>())
            {
                result[pair.Key] = pair.Value;
            }

            CustomPropertyValues = result;
        }

        /// <summary>
        /// Asks whether to delete while the named file is attached. True only on Yes; with
        /// canCancel the user may also cancel.
        /// </summary>
        private Task<bool> ShowDeleteDocumentMessage(string fileName, bool canCancel)
        {
            var answer = _messageDialog.Show($"{Resources.Dictionary.m_confirmDeleteFile}: {fileName}", MessageType.Question, canCancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo);

            return Task.FromResult(answer == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Asks whether to delete this customer; null when the user says no. The question covers the
        /// customer record only, so its orders and contacts are kept: a customer with orders is not
        /// deleted, and the user is told so (null).
        /// </summary>
        private async Task<CustomerDeleteQuestionResult> ShowDeleteQuestion()
        {
            if (_messageDialog.Show(Resources.Dictionary.m_ShureWantToDeleteCustomer, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return null;
            }

            if (await _customerService.HasOrdersAsync(Model.Id.Value))
            {
                _messageDialog.Show(Resources.Dictionary.m_customerInUse, MessageType.Warning);
                return null;
            }

            return new CustomerDeleteQuestionResult { DeleteOrders = false, DeleteContacts = false };
        }
    }

    /// <summary>
    /// The answer to the customer delete question: what goes with the customer.
    /// </summary>
    public class CustomerDeleteQuestionResult
    {
        public bool DeleteOrders { get; set; }

        public bool DeleteContacts { get; set; }
    }

    /// <summary>
    /// Deletes a customer on the server; true when it was deleted. A customer with orders is kept unless its orders go with it.
    /// </summary>
    public class DeleteCustomerCommand(CustomerService customerService) : AsyncCommandBase<ModelDeleteInfo<long>, bool>
    {
        protected override async Task<bool> ExecuteInternalAsync(ModelDeleteInfo<long> model) =>
            (model.DeleteOrders || !await customerService.HasOrdersAsync(model.Id)) && await customerService.TryDeleteAsync(model.Id);
    }
}

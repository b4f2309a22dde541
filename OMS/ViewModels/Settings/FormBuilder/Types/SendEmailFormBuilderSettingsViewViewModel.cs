/*
 * Holds the send-email form builder's three item settings: public link, terms-and-conditions
 * question and payment-terms question. Initialize creates an item view model for each, and
 * GetModel copies their current Models into a new SendEmailFormBuilderSettingsModel.
 */
using System;
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    public class SendEmailFormBuilderSettingsViewViewModel : BaseFormBuilderSettingsViewModel<SendEmailFormBuilderSettingsModel>, ISendEmailFormBuilderSettingsViewModel
    {
        private IFormBuilderSettingsItemViewModel _publicLink;
        private IFormBuilderSettingsItemViewModel _termsAndConditionsQuestion;
        private IFormBuilderSettingsItemViewModel _paymentTermsQuestion;

        public IFormBuilderSettingsItemViewModel PublicLink { get => _publicLink; set => _publicLink = value; }
        public IFormBuilderSettingsItemViewModel TermsAndConditionsQuestion { get => _termsAndConditionsQuestion; set => _termsAndConditionsQuestion = value; }
        public IFormBuilderSettingsItemViewModel PaymentTermsQuestion { get => _paymentTermsQuestion; set => _paymentTermsQuestion = value; }

        /// <summary>
        /// The null-conditional reads give null members for any item that Initialize has not yet
        /// created, rather than throwing.
        /// </summary>
        public override SendEmailFormBuilderSettingsModel GetModel()
        {
            return new SendEmailFormBuilderSettingsModel
            {
                PublicLink = this.PublicLink?.Model,
                TermsAndConditionsQuestion = this.TermsAndConditionsQuestion?.Model,
                PaymentTermsQuestion = this.PaymentTermsQuestion?.Model,
            };
        }

        /// <summary>
        /// Each creation is awaited before the next starts, so the three items are built one after
        /// another in the listed order.
        /// </summary>
        public override async Task Initialize()
        {
            this._publicLink = await this.CreateViewModel();
            this._termsAndConditionsQuestion = await this.CreateViewModel();
            this._paymentTermsQuestion = await this.CreateViewModel();
        }
    }
}

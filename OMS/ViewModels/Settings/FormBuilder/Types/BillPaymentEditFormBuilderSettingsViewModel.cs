/*
 * Exposes the bill payment edit form settings as twenty-three item view models, one per form
 * field, from Vendor through AmountApplied. Initialize creates them all through the base class's
 * CreateViewModel, one at a time in declaration order. GetModel reads each item's Model back into
 * a new BillPaymentEditFormBuilderSettingsModel. This class passes no parent reference to the
 * items. Initialize must finish before GetModel, because GetModel dereferences every item without
 * a null check.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    public class BillPaymentEditFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<BillPaymentEditFormBuilderSettingsModel>, IBillPaymentEditFormBuilderSettingsViewModel
    {
        #region Members

        /// <summary>
        /// Each field stays null until Initialize assigns it or a caller uses the matching public
        /// setter.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _vendor;
        private IFormBuilderSettingsItemViewModel _datePaid;
        private IFormBuilderSettingsItemViewModel _paymentMethod;
        private IFormBuilderSettingsItemViewModel _cardType;
        private IFormBuilderSettingsItemViewModel _checkRefNumber;
        private IFormBuilderSettingsItemViewModel _lineNumber;
        private IFormBuilderSettingsItemViewModel _number;
        private IFormBuilderSettingsItemViewModel _reference;
        private IFormBuilderSettingsItemViewModel _purchaseOrderNumber;
        private IFormBuilderSettingsItemViewModel _containerLoadTrackingNumber;
        private IFormBuilderSettingsItemViewModel _billDate;
        private IFormBuilderSettingsItemViewModel _dueDate;
        private IFormBuilderSettingsItemViewModel _terms;
        private IFormBuilderSettingsItemViewModel _discountDate;
        private IFormBuilderSettingsItemViewModel _originalAmount;
        private IFormBuilderSettingsItemViewModel _paid;
        private IFormBuilderSettingsItemViewModel _openBalance;
        private IFormBuilderSettingsItemViewModel _suggestedPayment;
        private IFormBuilderSettingsItemViewModel _payment;
        private IFormBuilderSettingsItemViewModel _credit;
        private IFormBuilderSettingsItemViewModel _discount;
        private IFormBuilderSettingsItemViewModel _document;
        private IFormBuilderSettingsItemViewModel _amountApplied;
        #endregion

        #region Properties

        /// <summary>
        /// These are plain get/set pairs. A setter only stores the reference and raises no change
        /// notification. Replacing an item from outside affects only what the next GetModel call
        /// returns.
        /// </summary>
        public IFormBuilderSettingsItemViewModel Vendor
        {
            get => _vendor;
            set => _vendor = value;
        }

        public IFormBuilderSettingsItemViewModel DatePaid
        {
            get => _datePaid;
            set => _datePaid = value;
        }

        public IFormBuilderSettingsItemViewModel PaymentMethod
        {
            get => _paymentMethod;
            set => _paymentMethod = value;
        }

        public IFormBuilderSettingsItemViewModel CardType
        {
            get => _cardType;
            set => _cardType = value;
        }

        public IFormBuilderSettingsItemViewModel CheckRefNumber
        {
            get => _checkRefNumber;
            set => _checkRefNumber = value;
        }

        public IFormBuilderSettingsItemViewModel LineNumber
        {
            get => _lineNumber;
            set => _lineNumber = value;
        }

        public IFormBuilderSettingsItemViewModel Number
        {
            get => _number;
            set => _number = value;
        }

        public IFormBuilderSettingsItemViewModel Reference
        {
            get => _reference;
            set => _reference = value;
        }

        public IFormBuilderSettingsItemViewModel PurchaseOrderNumber
        {
            get => _purchaseOrderNumber;
            set => _purchaseOrderNumber = value;
        }

        public IFormBuilderSettingsItemViewModel ContainerLoadTrackingNumber
        {
            get => _containerLoadTrackingNumber;
            set => _containerLoadTrackingNumber = value;
        }

        public IFormBuilderSettingsItemViewModel BillDate
        {
            get => _billDate;
            set => _billDate = value;
        }

        public IFormBuilderSettingsItemViewModel DueDate
        {
            get => _dueDate;
            set => _dueDate = value;
        }

        public IFormBuilderSettingsItemViewModel Terms
        {
            get => _terms;
            set => _terms = value;
        }

        public IFormBuilderSettingsItemViewModel DiscountDate
        {
            get => _discountDate;
            set => _discountDate = value;
        }

        public IFormBuilderSettingsItemViewModel OriginalAmount
        {
            get => _originalAmount;
            set => _originalAmount = value;
        }

        public IFormBuilderSettingsItemViewModel Paid
        {
            get => _paid;
            set => _paid = value;
        }

        public IFormBuilderSettingsItemViewModel OpenBalance
        {
            get => _openBalance;
            set => _openBalance = value;
        }

        public IFormBuilderSettingsItemViewModel SuggestedPayment
        {
            get => _suggestedPayment;
            set => _suggestedPayment = value;
        }

        public IFormBuilderSettingsItemViewModel Payment
        {
            get => _payment;
            set => _payment = value;
        }

        public IFormBuilderSettingsItemViewModel Credit
        {
            get => _credit;
            set => _credit = value;
        }

        public IFormBuilderSettingsItemViewModel Discount
        {
            get => _discount;
            set => _discount = value;
        }

        public IFormBuilderSettingsItemViewModel Document
        {
            get => _document;
            set => _document = value;
        }

        public IFormBuilderSettingsItemViewModel AmountApplied
        {
            get => _amountApplied;
            set => _amountApplied = value;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Each await fully completes one item, including that item's own Initialize, before the
        /// next one is resolved. If any CreateViewModel call throws, the properties after it keep
        /// their earlier values, which are null on a first run. Running this again replaces every
        /// item with whatever the locator resolves next.
        /// </summary>
        public override async Task Initialize()
        {
            Vendor = await CreateViewModel();
            DatePaid = await CreateViewModel();
            PaymentMethod = await CreateViewModel();
            CardType = await CreateViewModel();
            CheckRefNumber = await CreateViewModel();
            LineNumber = await CreateViewModel();
            Number = await CreateViewModel();
            Reference = await CreateViewModel();
            PurchaseOrderNumber = await CreateViewModel();
            ContainerLoadTrackingNumber = await CreateViewModel();
            BillDate = await CreateViewModel();
            DueDate = await CreateViewModel();
            Terms = await CreateViewModel();
            DiscountDate = await CreateViewModel();
            OriginalAmount = await CreateViewModel();
            Paid = await CreateViewModel();
            OpenBalance = await CreateViewModel();
            SuggestedPayment = await CreateViewModel();
            Payment = await CreateViewModel();
            Credit = await CreateViewModel();
            Discount = await CreateViewModel();
            Document = await CreateViewModel();
            AmountApplied = await CreateViewModel();
        }

        /// <summary>
        /// Copies each item's Model across, matched one to one by property name. The method makes
        /// no copy of its own, so whether the result shares objects with the items depends on what
        /// each item's Model returns.
        /// </summary>
        public override BillPaymentEditFormBuilderSettingsModel GetModel()
        {
            // Every field is read with plain member access, not ?. as in the assembly order and
            // document tag classes. A single null item, for example before Initialize or after a
            // setter was given null, makes this throw NullReferenceException.
            return new BillPaymentEditFormBuilderSettingsModel()
            {
                Vendor = Vendor.Model,
                DatePaid = DatePaid.Model,
                PaymentMethod = PaymentMethod.Model,
                CardType = CardType.Model,
                CheckRefNumber = CheckRefNumber.Model,
                LineNumber = LineNumber.Model,
                Number = Number.Model,
                Reference = Reference.Model,
                PurchaseOrderNumber = PurchaseOrderNumber.Model,
                ContainerLoadTrackingNumber = ContainerLoadTrackingNumber.Model,
                BillDate = BillDate.Model,
                DueDate = DueDate.Model,
                Terms = Terms.Model,
                DiscountDate = DiscountDate.Model,
                OriginalAmount = OriginalAmount.Model,
                Paid = Paid.Model,
                OpenBalance = OpenBalance.Model,
                SuggestedPayment = SuggestedPayment.Model,
                Payment = Payment.Model,
                Credit = Credit.Model,
                Discount = Discount.Model,
                Document = Document.Model,
                AmountApplied = AmountApplied.Model,
            };
        }
        #endregion
    }
}

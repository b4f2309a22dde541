/*
 * Wraps an OrderNoteModel for editing and exposes its fields as properties that read from and
 * write to the model directly. Only Text is routed through SetProperty and carries a length rule;
 * the routing flags and the entity type are assigned straight onto the model. NoteIndex,
 * IsTextRequired and CanAddToVendor are computed on each read from the current model, so they
 * follow whatever Map last assigned. The parent edit view model is kept through a WeakReferenceEx
 * wrapper.
 */
using OMS.Domain.Models.Note;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;

namespace OMS.ViewModels.Notes
{
    public class OrderNoteEditViewModel : EditViewModel<OrderNoteModel>
    {
        private WeakReferenceEx<EditViewModel> _parentViewModel;

        public OrderNoteEditViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public EditViewModel ParentViewModel
        {
            // Returns null when no parent was ever assigned, because the wrapper field is still
            // null.
            get => _parentViewModel?.Target;
            // Each assignment creates a new wrapper, even when the value is null.
            set => _parentViewModel = new WeakReferenceEx<EditViewModel>(value);
        }

        public int? Index
        {
            get => Model.Index;
        }
        public string NoteIndex
        {
            get
            {
                var result = Model.NoteReferenceType.GetEnumDescription().ToUpper();
                if (Index.HasValue)
                {
                    result += " " + Index.Value;
                }
                return result;
            }
        }
        public bool IsTextRequired
        {
            get => NoteReferenceType == NoteReferenceType.Request;
        }
        [StringLengthRule(1000)]
        public string Text
        {
            get => Model.Text;
            // Text is the only editable property that goes through SetProperty. The other setters
            // assign the model field directly, so they bypass whatever SetProperty does.
            set => SetProperty(() => Text, () => Model.Text, Model, value);
        }
        public bool ToAll
        {
            get => Model.ToAll;
            set => Model.ToAll = value;
        }
        public bool ToVendor
        {
            get => Model.ToVendor;
            set => Model.ToVendor = value;
        }
        public bool ToCustomer
        {
            get => Model.ToCustomer;
            set => Model.ToCustomer = value;
        }
        public bool Internal
        {
            get => Model.Internal;
            set => Model.Internal = value;
        }
        public bool NeedAddToVendor
        {
            get => Model.NeedAddToVendor;
            set => Model.NeedAddToVendor = value;
        }
        public BusinessObjectType[] EntityTypes
        {
            // A new array is built on every read.
            get => new[]
            {
                BusinessObjectType.PurchaseOrderItem,
                BusinessObjectType.BillItem,
                BusinessObjectType.VendorCreditItem,
                BusinessObjectType.InvoiceItem,
                BusinessObjectType.CustomerCreditItem,
                BusinessObjectType.SaleOrderItem
            };
        }
        public bool CanAddToVendor
        {
            // True only for the six item-level types listed in EntityTypes; header types such as
            // SaleOrder give false.
            get => EntityTypes.Contains(BusinessObjectType);
        }
        public BusinessObjectType BusinessObjectType
        {
            get => Model.EntityType;
            set => Model.EntityType = value;
        }
        public NoteReferenceType NoteReferenceType
        {
            get => Model.NoteReferenceType;
        }
        public string CreatedByName
        {
            get => Model.CreatedByName;
        }
        public System.DateTime? CreateDate
        {
            get => Model.CreateDate;
        }
        public bool DoNotCopy
        {
            get => Model.DoNotCopy;
        }
        public bool QuestionToCustomer
        {
            get => Model.QuestionToCustomer;
        }
        public void Map(OrderNoteModel orderNoteModel)
        {
            // Replaces the model reference wholesale. Every getter reads from the new model
            // afterwards, and no change is raised here per property.
            Model = orderNoteModel;
        }
    }
}

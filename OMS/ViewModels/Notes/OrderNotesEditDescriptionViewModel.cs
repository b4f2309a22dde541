/*
 * Wraps one order description for editing. Its type, text, italic and underline flags read
 * straight from the model, and Bold is the only one that writes back to it. It also keeps an
 * IsHeader flag of its own, a link to the parent notes editor, and a length check against a given
 * limit.
 */
using OMS.Domain.Models.OrderDescription;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Notes
{
    public class OrderNotesEditDescriptionViewModel
        : EditViewModel<OrderDescriptionModel>
    {
        /// <summary>
        /// The parent is held through a weak reference wrapper. The ParentViewModel getter yields
        /// null while no parent has been set.
        /// </summary>
        private WeakReferenceEx<OrderNotesEditViewModel> _parentViewModel;
        /// <summary>
        /// Kept only in this view model, never copied to or from the model.
        /// </summary>
        private bool _isHeader = false;

        public OrderNotesEditDescriptionViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public OrderNotesEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<OrderNotesEditViewModel>(value);
        }

        public DefaultItemDescriptionType DescriptionType
        {
            get => Model.DescriptionType;
        } 

        public string Text
        {
            get => Model.Text;
        }

        public bool Bold
        {
            get => Model.Bold;
            set => Model.Bold = value;
        }

        public bool IsHeader
        {
            get => _isHeader; 
            set => _isHeader = value;
        }
         
        public bool Italic
        {
            get => Model.Italic;
        }
        
        public bool Underlined
        {
            get => Model.Underlined;
        }

        /// <summary>
        /// True only when the text is strictly longer than maxLength. For example, 12 characters
        /// against a limit of 10 gives true, and 10 gives false. Null text gives false, because the
        /// lifted comparison null &gt; n is false.
        /// </summary>
        public bool CheckLength(int maxLength)
        {
            return Text?.Length > maxLength;
        }
    }
}

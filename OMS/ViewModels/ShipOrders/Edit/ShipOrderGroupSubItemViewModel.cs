/*
 * Represents a line that belongs to a group on the ship order edit screen. Through IGroupSubItem
 * it exposes its group link, in-group quantity and hidden state to shared group code. Every value
 * lives on the model or the base class, so these members only forward.
 */
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public class ShipOrderGroupSubItemViewModel : ShipOrderItemViewModel, IGroupSubItem
    {
        public ShipOrderGroupSubItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager,
            ICartonCaseManager cartonCaseManager,
            NavigationExplorer navigationExplorer,
            CustomDictionaryService customDictionaryService,
            DynamicDictionaryService dynamicDictionaryService)
            : base(
                validationManager,
                viewParams,
                messenger,
                navigationManager,
                cartonCaseManager,
                navigationExplorer,
                customDictionaryService,
                dynamicDictionaryService)
        {
        }
        public decimal? OrderedInGroup
        {
            get => Model.OrderedInGroup;
        }
        /// <summary>
        /// Through the interface the quantity can be written, while the public property above only
        /// reads it.
        /// </summary>
        decimal? IGroupSubItem.OrderedInGroup { get => Model.OrderedInGroup; set => Model.OrderedInGroup = value; }
        /// <summary>
        /// A header collects this item when this value equals the header model's Id, so null
        /// matches no header.
        /// </summary>
        long? IGroupSubItem.GroupId { get => Model.GroupId; set => Model.GroupId = value; }

        /// <summary>
        /// Forwards to the inherited IsHidden, which a header sets when it collapses or expands.
        /// </summary>
        bool IGroupSubItem.IsHidden
        {
            get => IsHidden;
            set => IsHidden = value;
        }
    }
}

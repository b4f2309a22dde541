/*
 * Contract for a selectable bulk email view model: it exposes observable owner-contact rows, an
 * owner error message and a flag for skipping contact cards.
 */
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.Core.Base;
using OMS.View.Email.ViewModels;
using OMS.Utils;

namespace OMS.View.Email.Models;

public interface IBulkSendEmailViewModel : ISelectableBaseViewModel, IBaseViewModel
{
    ObservableRangeCollection<BulkSendEmailOwnerContactsViewModel> OwnerContacts { get; set; }
    string OwnerErrorMessage { get; }
    bool DoNotLoadContactCards { get; }
}

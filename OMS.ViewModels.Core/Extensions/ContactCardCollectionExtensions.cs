using System;
using System.Collections.ObjectModel;
using OMS.Domain.Models;

namespace OMS.ViewModels.Core.Extensions
{
    /// <summary>
    /// Keeps contact card lists in name order as cards are added.
    /// </summary>
    public static class ContactCardCollectionExtensions
    {
        /// <summary>
        /// Inserts the card before the first card whose contact name sorts after it (ignoring case).
        /// </summary>
        public static void InsertSorted(this ObservableCollection<IContactCardShortModel> contactCards, IContactCardShortModel contactCard)
        {
            var index = 0;
            while (index < contactCards.Count
                   && string.Compare(contactCards[index].ContactName, contactCard.ContactName, StringComparison.OrdinalIgnoreCase) <= 0)
            {
                index++;
            }

            contactCards.Insert(index, contactCard);
        }
    }
}

using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Core.Helpers
{
    /// <summary>
    /// Application-wide events sent through the messenger.
    /// </summary>
    public static class EventsHelper
    {
        /// <summary>
        /// Tells the open screens that the documents were linked to the entity (a project, ...).
        /// </summary>
        public static void SendTransactionLinkedEntityEvent(IEnumerable<NameDto> documents, NameDto entity)
        {
            DependencyLocatorBase.Resolve<Messenger>().Send(EventMessageTypes.TransactionLinkedEntity, new TransactionLinkedEntityMessage
            {
                Documents = documents,
                Entity = entity
            });
        }
    }

    /// <summary>
    /// Payload of <see cref="EventMessageTypes.TransactionLinkedEntity"/>.
    /// </summary>
    public class TransactionLinkedEntityMessage
    {
        public IEnumerable<NameDto> Documents { get; set; }

        public NameDto Entity { get; set; }
    }
}

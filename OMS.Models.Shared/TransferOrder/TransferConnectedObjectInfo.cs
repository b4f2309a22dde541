using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// Transfer Order Connected Object Info
    /// </summary>
    public class TransferConnectedObjectInfo : IdModel
    {
        /// <summary>
        /// Information about the Allowing Documents
        /// </summary>
        public IList<ConnectedObjectDto> AllowingDocuments { get; set; }

        /// <summary>
        /// Information about the Blocking Documents
        /// </summary>
        public IList<ConnectedObjectDto> BlockingDocuments { get; set; }

        /// <summary>
        /// Indicates weither Connected Objects Collection is empty
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // A null list and an empty list count the same, so this is true when there are no
            // allowing and no blocking documents at all.
            return (AllowingDocuments == null || AllowingDocuments.Count == 0) &&
                (BlockingDocuments == null || BlockingDocuments.Count == 0);
        }
    }
}

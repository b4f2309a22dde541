using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    /// <summary>
    /// A bulk action to register before it runs: its kind and the identifier its progress is
    /// followed by.
    /// </summary>
    public class BulkActionStatusModel
    {
        public BulkBackgroundActionType Type { get; set; }

        public Guid ActionIdentifier { get; set; }
    }
}

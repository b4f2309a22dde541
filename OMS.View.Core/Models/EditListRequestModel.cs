using System.Collections.Generic;

namespace OMS.View.Core.Models
{
    /// <summary>
    /// The inputs the edit-list dialog (MessageDialog.ShowEditList) asks for, in order.
    /// </summary>
    public class EditListRequestModel
    {
        public List<EditListItemViewModel> Items { get; set; }
    }
}

using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.OrderDescription;

namespace OMS.ViewModels.Core.Base.Interfaces.Order
{
    /// <summary>
    /// Order line contract; IsEmptyItem marks the blank line kept for new input.
    /// </summary>
    public interface IBaseOrderItemViewModel : IBaseViewModel
    {
        long? Id { get; }
        bool IsEmptyItem { get; set; }
        string Name { get; set; }
        List<OrderDescriptionModel> Descriptions { get; set; }

        /// <summary>
        /// True while the row is the one being edited (the selected row of its order).
        /// </summary>
        bool IsInEditMode { get; set; }

        Task SetItem(SetItemModel item);

        Task SetRate(decimal rate);
    }
}

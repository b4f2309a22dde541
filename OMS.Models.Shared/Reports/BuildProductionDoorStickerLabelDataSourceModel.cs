/*
 * Input for building label data: assembly order item ids plus an optional list of order item id
 * models.
 */
namespace OMS.Models.Shared.Reports
{
    public class BuildProductionDoorStickerLabelDataSourceModel
    {

        /// <summary>
        /// null! only quiets nullable warnings; no list is created here, so whoever builds the
        /// model must assign it.
        /// </summary>
        public IList<long> AssemblyOrderItemIds { get; set; } = null!;

        public IList<OrderItemIdsModel>? OrderItems { get; set; }

    }
}

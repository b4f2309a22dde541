/*
 * Pairs a batch of bulk-create dimension rows with one action Guid.
 */
namespace OMS.Models.Shared.Item.Dimensions;

public class BulkCreateDimensionsProgressBarModel
{
    public IList<BulkCreateDimensionsModel> Items { get; set; }
    public Guid ActionIdentifier { get; set; }
}

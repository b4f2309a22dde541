/*
 * Holds one channel listing for an item-by-location row: a channel name and its NameDescriptions
 * text.
 */
namespace OMS.Reports.DataSources.Item;

public class ItemQtyByLocationChannelDataSourceRow
{
    public string ChannelName { get; set; }
    public string NameDescriptions { get; set; }
}

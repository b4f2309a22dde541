using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

/// <summary>
/// The print barcode for item type
/// </summary>
public enum PrintBarCodeForItemType
{
    /// <summary>
    /// When Received Per Item 
    /// </summary>
    [Description("When Received Per Item")]
    WhenReceivedPerItem = 0,
    /// <summary>
    /// When Sold 
    /// </summary>
    [Description("When Sold")]
    WhenSold = 1
}

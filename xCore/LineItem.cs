/*
 * Holds one purchase line, bound to JSON through x-prefixed names and flattened into numbered keys
 * by ToDictionary.
 */
using Newtonsoft.Json;
using SkiaSharp;
using System.IO.Compression;
using System.Security.Authentication;
using System.Text.Encodings.Web;
using System.Web;

namespace xCore;

public class LineItem
{

    [JsonProperty("xdescription")]
    public string Description { get; set; }
    [JsonProperty("xupc")]
    public string UPC { get; set; }
    [JsonProperty("xqty")]
    public decimal Quantity { get; set; }
    [JsonProperty("xunit")]
    public string Unit { get; set; }
    [JsonProperty("xunitprice")]
    public decimal UnitPrice { get; set; }
    [JsonProperty("xcategorycode")]
    public string CategoryCode { get; set; }
    [JsonProperty("xsubcategory")]
    public string SubcategoryCode { get; set; }

    /// <summary>
    /// The index goes right after the x, so index 2 yields x2description, x2qty and so on. This
    /// lets several items share one dictionary without key clashes.
    /// </summary>
    public solvodexDictionary ToDictionary(int index)
    {
        solvodexDictionary dictionary = new solvodexDictionary
        {
            { $"x{index}description", Description },
            { $"x{index}upc", UPC },
            { $"x{index}qty", Quantity.Nz("") },
            { $"x{index}unit", Unit },
            { $"x{index}unitprice", UnitPrice.Nz("") },
            { $"x{index}categorycode", CategoryCode },
            { $"x{index}subcategory", SubcategoryCode },
        };
        // The caller gets ToCopy(true) of the built dictionary, not the instance filled above.
        return dictionary.ToCopy(true);
    }
}

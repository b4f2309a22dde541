/*
 * Holds one serial number row with its list of error messages, and reports whether that list has
 * entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace OMS.Models.Shared.ExcelModels;

public class SerialNumberCatalogExcelInfo
{
    public SerialNumberCatalogExcelInfo()
    {
        // Starting with an empty list means a new row reads HasErrors as false, and callers can
        // add messages without a null check.
        Errors = [];
    }

    public string ItemName { get; set; }
    public string ItemDescription { get; set; }
    public string SerialNumber { get; set; }
    public IList<string> Errors { get; set; }

    /// <summary>
    /// The lifted comparison treats a null list as no errors. For a null list, Errors?.Count is
    /// null and null &gt; 0 is false; for one message, 1 &gt; 0 is true. JsonIgnore keeps this
    /// value out of serialized output.
    /// </summary>
    [JsonIgnore]
    public bool HasErrors => Errors?.Count > 0;
}

/*
 * Holds the list of ArchiveItemInfo records for a bulk archive item creation.
 */
using OMS.Models.Shared.ExcelModels;
using System.Collections.Generic;

namespace OMS.Models.Shared.ArchiveItem.CreateNewArchiveItem.Params
{
    public class BulkCreateArchiveItemsProgressBarModel
    {
        public IList<ArchiveItemInfo> Items { get; set; }
    }
}

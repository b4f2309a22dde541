/*
 * Item class with update time, priority, image as id and URL, and display flags;
 * DoNotShowOnDashboard is phrased as a negative, unlike the kiosk and marketplace flags.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Dictionaries.ItemClass
{
    public class ItemClassDto : NameDescriptionDto
    {
        public DateTime? UpdateDate { get; set; }

        public int? Priority { get; set; }

        public long? ImageId { get; set; }

        public bool ShowInKiosk { get; set; }

        public bool ShowOnMarketplace { get; set; }

        public string ImageUrl { get; set; }

        public bool DoNotShowOnDashboard { get; set; }
    }
}

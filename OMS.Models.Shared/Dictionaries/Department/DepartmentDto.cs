/*
 * Department details on NameDescriptionDto: update date, display priority, dashboard and
 * marketplace flags, image id.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Department
{
    public class DepartmentDto: NameDescriptionDto
    {
        public DateTime? UpdateDate { get; set; }
        public int? Priority { get; set; }
        public bool DoNotShowOnDashboard { get; set; }
        public long? ImageId { get; set; }
        public bool ShowOnMarketplace { get; set; }
    }
}

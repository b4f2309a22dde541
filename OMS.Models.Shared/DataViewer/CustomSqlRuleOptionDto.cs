/*
 * Adds a name and an active flag to UIdModel to describe a custom SQL rule as a selectable option.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.DataViewer
{
    public class CustomSqlRuleOptionDto : UIdModel
    {
        public string Name { get; set; }

        public bool IsActive { get; set; }
    }
}

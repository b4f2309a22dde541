/*
 * Passes a label count and a business object type into label printing.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models
{
    public class PrintLabelsCountInputModel
    {
        public int Count { get; set; }

        public BusinessObjectType BusinessObjectType { get; set; }
    }
}

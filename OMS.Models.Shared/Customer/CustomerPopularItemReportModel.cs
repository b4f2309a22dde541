/*
 * A report row for an item a customer orders, with the ordered quantity, rate, unit and the orders
 * behind it.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer
{
    public class CustomerPopularItemReportModel
    {
        public long? Id { get; set; }
        public string Area { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal? OrderedQty { get; set; }
        public decimal? Rate { get; set; }
        public string UomAbbreviation { get; set; }
        public IList<NameDateDto> Orders { get; set; }
        /// <summary>
        /// Joins Area, Name and Description with single spaces, and a null part becomes empty. For
        /// example, Area null, Name "Bolt" and Description null give " Bolt ".
        /// </summary>
        public override string ToString()
        {
            return $"{Area} {Name} {Description}";
        }
    }
}

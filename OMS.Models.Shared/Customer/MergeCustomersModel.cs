/*
 * Asks to merge CustomerIds into MainCustomerId. The list starts empty rather than null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer
{
    public class MergeCustomersModel
    {
        public long MainCustomerId { get; set; }
        public List<long> CustomerIds { get; set; } = new List<long>();
    }
}

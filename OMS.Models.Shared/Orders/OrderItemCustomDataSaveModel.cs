/*
 * Save form of custom data: text per field key and a nullable long per dictionary key; neither map
 * is created by default.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Orders
{
    public class OrderItemCustomDataSaveModel
    {
        public Dictionary<long, string> Fields { get; set; }
        public Dictionary<long, long?> Dictionaries { get; set; }
    }
}

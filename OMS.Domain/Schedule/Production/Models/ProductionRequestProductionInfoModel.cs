/*
 * Describes one production request entry: order number, customer, item name and description,
 * quantity, performer, zone and date.
 */
using System;

namespace OMS.Schedule.Production.Models
{
    public class ProductionRequestProductionInfoModel
    {
        public string? OrderNumber { get; set; }
        public string? CustomerName { get; set; }
        public string? Name { get; set; }
        public string? Description { get; set; }
        public decimal Qty { get; set; }
        public string? PerformerName { get; set; }
        public string ZoneName { get; set; }
        public DateTime Date { get; set; }
    }
}

/*
 * A package assignment for a ship order item: quantity, package id, optional item and package
 * weights, and quantity per package.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.EcommerceShippingSchedule.Packaging
{
    

    public class ShipOrderItemPackageInfo : BaseDto
    {
        public decimal Qty { get; set; }

        public long PackageId { get; set; }

        public decimal? ItemWeight { get; set; }

        public decimal? PackageWeight { get; set; }

        public decimal? QtyPerPackage { get; set; }
        
    }
}

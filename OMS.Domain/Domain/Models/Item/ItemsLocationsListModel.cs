/*
 * Holds one item-list row whose per-warehouse stock arrives as four parallel comma-separated
 * strings. Parse splits these strings by position into Warehouses. Parse must run before
 * Warehouses is read, and it throws InvalidDataException when any of the strings is blank or their
 * counts differ.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OMS.Domain.Base;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.Item
{
    public class ItemsLocationsListModel : SimpleNotifyModel, IBaseListItemModel
    {
        private bool _selected;

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }

        public long? Id { get; set; }

        public string Name { get; set; }

        public ItemType Type { get; set; }

        public string Description { get; set; }

        public decimal? SafetyStock { get; set; }

        public decimal? ItemCost { get; set; }

        public string UnitOfMeasureName { get; set; }

        /// <summary>
        /// Holds comma-separated per-warehouse quantities, in the same order as WarehouseIds.
        /// AvailableInStock, WarehouseIds and WarehouseNames follow the same layout.
        /// </summary>
        public string InStock { get; set; }

        public string AvailableInStock { get; set; }

        public string WarehouseIds { get; set; }

        public string WarehouseNames { get; set; }

        public long? ParentId { get; set; }

        public bool IsParent { get; set; }

        public int NestedLevel { get; set; }

        public long? RootId { get; set; }

        public string DisplayName { get; set; }

        public string SKUNumber { get; set; }

        public bool IsInactive { get; set; }

        public string Department { get; set; }

        public List<Warehouse> Warehouses { get; set; }

        /// <summary>
        /// Succeeds only when all four strings are non-blank; otherwise it throws. For example, ids
        /// "1,2", names "A,B", available "5,-1" and in-stock "7,3" give warehouse 1 "A" with 5
        /// available and 7 in stock, and warehouse 2 "B" with available left null and 3 in stock.
        /// </summary>
        public void Parse()
        {
            if (!string.IsNullOrWhiteSpace(WarehouseIds)
                && !string.IsNullOrWhiteSpace(WarehouseNames)
                && !string.IsNullOrWhiteSpace(AvailableInStock)
                && !string.IsNullOrWhiteSpace(InStock))
            {
                // Splitting on commas means a warehouse name that itself contains a comma shifts
                // every later field and usually fails the count check.
                var ids = WarehouseIds.Split(',');
                var names = WarehouseNames.Split(',');
                var availableInStock = AvailableInStock.Split(',');
                var inStockArray = InStock.Split(',');

                var count = ids.Length;

                // All four arrays must have the same length, because index i in each one describes
                // the same warehouse.
                if (count != names.Length || count != availableInStock.Length || count != inStockArray.Length)
                {
                    throw new InvalidDataException("Warehouses is invalid");
                }

                var warehouses = new List<Warehouse>();

                for (var i = 0; i < ids.Length; i++)
                {
                    // long.Parse throws a FormatException for an id that is not a number, which
                    // ends the whole parse.
                    var warehouse = new Warehouse
                    {
                        Id = long.Parse(ids[i]),
                        Name = names[i]
                    };

                    // A value of -1, or text that does not parse as a decimal, leaves the figure
                    // null rather than zero.
                    if (decimal.TryParse(availableInStock[i], out var value) && value != -1)
                    {
                        warehouse.AvailableInStock = value;
                    }

                    if (decimal.TryParse(inStockArray[i], out value) && value != -1)
                    {
                        warehouse.InStock = value;
                    }

                    warehouses.Add(warehouse);
                }

                // Warehouses is replaced only after every entry parses, so an exception leaves the
                // previous list in place.
                Warehouses = warehouses;

                return;
            }

            throw new InvalidDataException("Warehouses is invalid");
        }
    }
}

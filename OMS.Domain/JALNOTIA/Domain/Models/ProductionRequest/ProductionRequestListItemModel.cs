/*
 * Holds one row of a production request list: the item, description, quantities, cost, unit of
 * measure, amount and date, the request ids it stands for, and its related sale orders. It uses
 * ToString to show the item name.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.ProductionRequest
{
	public class ProductionRequestListItemModel : IdModel, IBaseListItemModel
	{
        /// <summary>
        /// RelatedSaleOrders starts as an empty list, while RequestIds stays null until a caller
        /// sets it.
        /// </summary>
        public ProductionRequestListItemModel()
        {
            RelatedSaleOrders = new List<ProductionRequestRelatedSaleOrderInfoModel>();
        }

		public long ItemId { get; set; }

		public string ItemName { get; set; }

		public string Description { get; set; }


        public bool IsGroup { get; set; }

		public decimal Qty { get; set; }

        public decimal? ProcessQty { get; set; }

		public decimal ItemCost { get; set; }

		public string UnitOfMeasure { get; set; }

		public decimal Amount { get; set; }

		public DateTime Date { get; set; }

        public IList<long> RequestIds { get; set; }

        public bool IsSingleSaleOrders { get; set; }

        public IList<ProductionRequestRelatedSaleOrderInfoModel> RelatedSaleOrders { get; set; }

		/// <summary>
		/// Controls that show the row as text display ItemName, or null when it is unset.
		/// </summary>
		public override string ToString()
		{
			return ItemName;
		}
	}
}

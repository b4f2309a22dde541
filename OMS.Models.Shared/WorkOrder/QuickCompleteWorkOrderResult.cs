/*
 * Outcome of a quick completion: a success flag with error text, the related sale order ids, and
 * an id and number pair for each document it may produce, from item receipt and transfer order
 * through ship order to the destination item receipt.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.WorkOrder
{
    public class QuickCompleteWorkOrderResult 
    {
        public Boolean Success {get;set;}
        public String? ErrorMessage {get;set;}
        public List<Int64>? RelatedSoIds {get;set;}

        public Int64? ItemReceiptId {get; set;}
        public String? ItemReceiptNumber {get; set;}

        public Int64? TransferOrderId {get; set;}
        public String? TransferOrderNumber {get; set;}

        public Int64? ShipOrderId {get; set;}
        public String? ShipOrderNumber {get; set;}

        public Int64? DestinationItemReceiptId {get; set;}
        public String? DestinationItemReceiptNumber {get; set;}

        /// <summary>
        /// The reasons a quick completion failed, one a line.
        /// </summary>
        public List<String>? Errors {get; set;}
    }
}

/*
 * Asks to quick-complete one work order, optionally delivering to its final destination.
 */
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class QuickCompleteWorkOrderRequestModel
    {
        public Int64? Id {get;set;}
        public Boolean DeliverToFinalDestination {get;set;}
    }
}

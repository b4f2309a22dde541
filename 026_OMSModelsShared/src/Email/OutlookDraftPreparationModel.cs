using System;
using OMS.Models.Shared.Sales.Estimate;
using OMS.Models.Shared.Sales.Order.Save;
using OMS.Models.Shared.Transfer;
using OMS.Models.Shared.VirtualSalesOrder;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Email
{
    /// <summary>
    /// Token that identifies an Outlook draft being prepared.
    /// </summary>
    public class OutlookDraftPreparationModel
    {
        public Guid Token { get; set; }
    }
}

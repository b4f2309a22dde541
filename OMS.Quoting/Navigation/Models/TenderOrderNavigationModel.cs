/*
 * Carries a tender order id and the business object type it is to be opened as.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Quoting.Navigation.Models
{
    public class TenderOrderNavigationModel
    {
        #region Properties

        public long TenderOrderId { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }

        #endregion

    }
}

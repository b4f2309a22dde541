/*
 * One vendor to request a quote from, with its recipient addresses and a message.
 */
namespace OMS.Quoting.Navigation.Models
{
    public class VendorNavigationModel
    {
        #region Properties

        public long VendorId { get; set; }

        public string[] SendTo { get; set; }

        public string Message { get; set; }

        #endregion
    }
}

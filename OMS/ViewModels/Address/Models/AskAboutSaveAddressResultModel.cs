/*
 * Two result flags, NeedAddToCustomer and SaveAsDefault, both false unless set.
 */
namespace OMS.ViewModels.Address.Models
{
    public class AskAboutSaveAddressResultModel
    {
        public bool NeedAddToCustomer { get; set; }
        public bool SaveAsDefault { get; set; }
    }
}

/*
 * Two flags passed in: whether to ask about saving a default address, and SaveAsDefault.
 */
namespace OMS.ViewModels.Address.Models
{
    public class AskAboutSaveAddressInputModel
    {
        public bool AskAboutSaveDefaultAddress { get; set; }
        public bool SaveAsDefault { get; set; }
    }
}

/*
 * Extra Cardknox option that holds one flag for not using the terminal window.
 */
namespace OMS.Models.Shared.Payment.Merchant.Cardknox;

using OMS.Models.Shared.Payment.Merchant.Settings;

public class CardknoxAdditionalSettings
{
    public bool DoNotUseTerminalWindow { get; set; }
}

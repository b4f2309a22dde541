/*
 * Lists the payment card kinds, each with a Description label for display; 1 to 6 are named card
 * brands.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Payment;

/// <summary>
/// None is 0, so an unset card is None. CreditCard (7) is a generic kind, separate from the named
/// brands.
/// </summary>
public enum CreditCardTypes
{
    [Description("None")]
    None = 0,
    
    [Description("Master Card")]
    MasterCard = 1,
    
    [Description("VISA")]
    Visa = 2,
    
    [Description("Amex")]
    AmericanExpress = 3,
    
    [Description("Discover")]
    Discover = 4,
    
    [Description("Diners Club")]
    Diners = 5,
 
    [Description("JCB")]
    Jcb = 6,
 
    [Description("Credit Card")]
    CreditCard = 7,

    /// <summary>
    /// From Gift on the numbers jump, so 8 to 11, 13, 15 to 17 and 19 name no member, and a cast
    /// from one of them gives an unnamed value.
    /// </summary>
    [Description("Gift")]
    Gift = 12,
    [Description("N A")]
    N_A = 14,
    [Description("Tarjetas Regionales")]
    TarjetasRegionales = 18,
    /// <summary>
    /// Unk, Unknown and NotSet are separate values, as is None, so a test for an unknown card must
    /// check each one.
    /// </summary>
    [Description("Unk")]
    Unk = 20,
    [Description("Unknown")]
    Unknown = 21,
    [Description("NYHC Discover")]
    NYHCDiscover = 22,
    [Description("Armenian Card")]
    ArmenianCard = 23,
    [Description("Fassian")]
    Fassian = 24,
    [Description("New")]
    New = 25,
    [Description("Not Set")]
    NotSet = 26,
    [Description("Not Visa, Not MasterCard, Not Amex")]
    Not_Visa_Not_MasterCard_Not_Amex = 27,
    [Description("US Debit Network")]
    US_Debit_Network = 28,
}

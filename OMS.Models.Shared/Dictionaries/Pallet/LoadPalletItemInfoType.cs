/*
 * Kinds of source for loading pallet item info, numbered 0 to 4.
 */
namespace OMS.Models.Shared.Dictionaries.Pallet;

public enum LoadPalletItemInfoType
{
    TransferRequest = 0,

    Production = 1,

    Inventory = 2,

    Receipt = 3,

    Shipping = 4,
}

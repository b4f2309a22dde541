/*
 * Fields on a scanned item line; CasePack's explicit 8 continues on from the implicit 0 to 7.
 */
namespace OMS.Domain.Enums;

public enum ScanItemFieldType
{
    QtyPerCase,
    NumberOfCases,
    ScannedQty,
    LooseQty,
    OrderQty,
    LotNumber,
    SerialNumber,
    ExpirationDate,

    CasePack = 8,
    Pallet = 9,
    QtyCasePack = 10,
}

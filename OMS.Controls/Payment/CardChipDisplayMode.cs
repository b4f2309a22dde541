/*
 * Two display modes, Charge and Coverage, with values 0 and 1.
 */
namespace OMS.Controls.Payment;

public enum CardChipDisplayMode
{
    Charge,
    Coverage,
}

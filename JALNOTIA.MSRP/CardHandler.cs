/*
 * Callback signature for code that receives one parsed magnetic card record.
 */
namespace JALNOTIA.MSRP
{
    public delegate void CardHandler(MagneticCardInfo cardInfo);
}

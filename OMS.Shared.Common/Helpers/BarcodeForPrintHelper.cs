/*
 * Picks the barcode to print: the print barcode if non-empty, else the SKU barcode if non-empty,
 * else the default, which is returned as is even when empty.
 */
namespace OMS.Shared.Common.Helpers
{
    public static class BarcodeForPrintHelper
    {
        public static string GetBarcodeForPrint(string barcodeForPrint, string skuBarcode, string defaultBarcode)
        {
            if (!string.IsNullOrEmpty(barcodeForPrint))
            {
                return barcodeForPrint;
            }

            if (!string.IsNullOrEmpty(skuBarcode))
            {
                return skuBarcode;
            }

            return defaultBarcode;
        }
    }
}

/*
 * Formats package quantities for display, rounding up so that a partial pallet or case counts as a
 * whole one.
 */
namespace OMS.Shared.Common.Helpers
{
    public static class PackageFormatHelper
    {
        public static string FormatPallets(decimal pallets)
        {
            // 1.2 pallets read "2 pallets", 0.4 reads "1 pallet", and 0 reads "0 pallets".
            var ceilPallets = System.Math.Ceiling(pallets);

            if (ceilPallets == 0)
            {
                return "0 pallets";
            }

            if (ceilPallets > 1)
            {
                return $"{ceilPallets} pallets";
            }
            return $"{ceilPallets} pallet"; 
        }

        public static string FormatCases(decimal cases)
        {
            var ceilCases = System.Math.Ceiling(cases);

            if (ceilCases == 0)
            {
                return "0 cases";
            }

            if (ceilCases > 1)
            {
                return $"{ceilCases} cases";
            }

            return $"{ceilCases} case";
        }

        public static string FormatQty(decimal units)
        {
            // Units are rounded up too but always use the "qty" form, so 2.1 reads "qty 3".
            var ceilUnits = System.Math.Ceiling(units);

            return $"qty {ceilUnits}";
        }
    }
}

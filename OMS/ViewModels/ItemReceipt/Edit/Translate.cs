/*
 * Static pass-through properties hand the pallet scan its messages from CommonResource; each read
 * goes to CommonResource at that moment, and nothing is stored here.
 */
using OMS.Resources;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    // The texts the receipt's pallet scan reads (Translate, and the same through Loc.Translate),
    // kept in CommonResource.
    public class Translate
    {
        public static string Item_does_not_exist_on_the_page => CommonResource.Item_does_not_exist_on_the_page;

        public static string pallet_numbers_find_by_the_entered_number => CommonResource.pallet_numbers_find_by_the_entered_number;

        public static string Pallet_Exceptions => CommonResource.Pallet_Exceptions;

        public static string Search_for_existing_pallets => CommonResource.Search_for_existing_pallets;

        public static string Multiple_pallets_have_been_found___Please_chose_one_please => CommonResource.Multiple_pallets_have_been_found___Please_chose_one_please;

        public static string Search_for_existing_staging_locations => CommonResource.Search_for_existing_staging_locations;

        public static string Multiple_staging_locations_have_been_found___Please_chose_one_please => CommonResource.Multiple_staging_locations_have_been_found___Please_chose_one_please;
    }

    /// <summary>
    /// Loc.Translate derives from Translate and adds nothing, so the same static members can also
    /// be reached under the Loc.Translate name.
    /// </summary>
    public static class Loc
    {
        public class Translate : OMS.ViewModels.ItemReceipt.Edit.Translate
        {
        }
    }
}

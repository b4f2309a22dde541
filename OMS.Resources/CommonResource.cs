// Resource class for the common texts that the item receipt's e-mail reads.
namespace OMS.Resources {
    /// <summary>
    /// Every member is static, so callers read the texts straight from the type; the attribute
    /// keeps the debugger from stepping into these one-line getters.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class CommonResource {
        
        /// <summary>
        /// Holds the manager once it is built and stays null until ResourceManager is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Internal, so code outside this assembly cannot create an instance; none is needed to
        /// read the texts.
        /// </summary>
        internal CommonResource() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is built on the first read and reused after that. The base name must
                // match the name of the embedded resources in this assembly, or no lookup finds
                // anything.
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OMS.Resources.CommonResource", typeof(CommonResource).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Each text property calls GetString without a culture, so the current thread's UI culture
        /// picks the translation, falling back to the neutral resources. A key missing from them
        /// yields null.
        /// </summary>
        public static string ItemReceiptReport => ResourceManager.GetString("ItemReceiptReport");
        
        public static string NoItemReceiptCreatedMessage => ResourceManager.GetString("NoItemReceiptCreatedMessage");
        
        public static string GenericErrorText => ResourceManager.GetString("GenericErrorText");
        
        public static string ValidationErrorText => ResourceManager.GetString("ValidationErrorText");
        
        public static string Item_does_not_exist_on_the_page => ResourceManager.GetString("Item_does_not_exist_on_the_page");
        
        public static string pallet_numbers_find_by_the_entered_number => ResourceManager.GetString("pallet_numbers_find_by_the_entered_number");
        
        public static string Pallet_Exceptions => ResourceManager.GetString("Pallet_Exceptions");
        
        public static string Search_for_existing_pallets => ResourceManager.GetString("Search_for_existing_pallets");
        
        public static string Multiple_pallets_have_been_found___Please_chose_one_please => ResourceManager.GetString("Multiple_pallets_have_been_found___Please_chose_one_please");
        
        public static string Search_for_existing_staging_locations => ResourceManager.GetString("Search_for_existing_staging_locations");
        
        public static string Multiple_staging_locations_have_been_found___Please_chose_one_please => ResourceManager.GetString("Multiple_staging_locations_have_been_found___Please_chose_one_please");
        
        public static string WarningTitle => ResourceManager.GetString("WarningTitle");
        
        public static string EntityConvertToDraftErrorTitle => ResourceManager.GetString("EntityConvertToDraftErrorTitle");
        
        public static string EntityConvertToDraftErrorMessage => ResourceManager.GetString("EntityConvertToDraftErrorMessage");
        
        public static string DeleteItemRelatedDocuments => ResourceManager.GetString("DeleteItemRelatedDocuments");
        
        public static string SyncSettingsError => ResourceManager.GetString("SyncSettingsError");
        
        public static string SnToSkuNotAllowed => ResourceManager.GetString("SnToSkuNotAllowed");
        
        public static string SnToSkuNotRequestable => ResourceManager.GetString("SnToSkuNotRequestable");
    }
}

// Resource class for the common texts that the item receipt's e-mail reads; not in the first commit.
namespace OMS.Resources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class CommonResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal CommonResource() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OMS.Resources.CommonResource", typeof(CommonResource).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static string ItemReceiptReport => ResourceManager.GetString("ItemReceiptReport");
        
        public static string NoItemReceiptCreatedMessage => ResourceManager.GetString("NoItemReceiptCreatedMessage");
        
        public static string GenericErrorText => ResourceManager.GetString("GenericErrorText");
        
        public static string ValidationErrorText => ResourceManager.GetString("ValidationErrorText");
    }
}

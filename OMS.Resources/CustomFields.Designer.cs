// Resource class for the custom-field list's messages that CustomFieldListViewModel reads.
namespace OMS.Resources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class CustomFields {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal CustomFields() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OMS.Resources.CustomFields", typeof(CustomFields).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static string cf_IsUsed => ResourceManager.GetString("cf_IsUsed");
        
        public static string cf_LockedIsUsed => ResourceManager.GetString("cf_LockedIsUsed");
        
        public static string cf_ShureToDelete => ResourceManager.GetString("cf_ShureToDelete");
    }
}

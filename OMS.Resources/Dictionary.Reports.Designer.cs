namespace OMS.Resources {
    // Keys the report screens read that no other Dictionary piece declares.
    public partial class Dictionary {
        
        public static string PermissionDeniedException_OpenReport {
            get {
                return ResourceManager.GetString("PermissionDeniedException_OpenReport", resourceCulture);
            }
        }
        
        public static string FailedToOpenReport {
            get {
                return ResourceManager.GetString("FailedToOpenReport", resourceCulture);
            }
        }
    }
}

// Texts the customer edit screen reads (texts in Dictionary.resx).
namespace OMS.Resources {
    
    public partial class Dictionary {
        
        public static string CustomerAccountLock_Remove_Confirmation {
            get {
                return ResourceManager.GetString("CustomerAccountLock_Remove_Confirmation", resourceCulture);
            }
        }
        
        public static string v_doYouWantToDeleteAddresse {
            get {
                return ResourceManager.GetString("v_doYouWantToDeleteAddresse", resourceCulture);
            }
        }
        
        public static string v_achAccount {
            get {
                return ResourceManager.GetString("v_achAccount", resourceCulture);
            }
        }
        
        public static string t_childPriceConflicts {
            get {
                return ResourceManager.GetString("t_childPriceConflicts", resourceCulture);
            }
        }
    }
}

// Resource class for the production screens' titles that ScheduleNavigationExplorer reads.
namespace OMS.Resources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ProductionResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal ProductionResources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OMS.Resources.ProductionResources", typeof(ProductionResources).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static string t_production => ResourceManager.GetString("t_production");
        
        public static string t_productionLine => ResourceManager.GetString("t_productionLine");
        
        public static string t_productionShcedule => ResourceManager.GetString("t_productionShcedule");
    }
}

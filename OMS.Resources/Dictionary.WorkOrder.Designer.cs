namespace OMS.Resources {
    // Keys the work order editor reads that no other Dictionary piece declares.
    public partial class Dictionary {
        
        public static string m_WorkOrderCostRecordedSuccessfully {
            get {
                return ResourceManager.GetString("m_WorkOrderCostRecordedSuccessfully", resourceCulture);
            }
        }
        
        public static string m_WorkOrderItemCostWasNotFound {
            get {
                return ResourceManager.GetString("m_WorkOrderItemCostWasNotFound", resourceCulture);
            }
        }
    }
}

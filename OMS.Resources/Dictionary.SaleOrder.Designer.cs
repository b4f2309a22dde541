// Texts the sale-order and quote-request screens read (texts in Dictionary.resx).
namespace OMS.Resources {
    
    public partial class Dictionary {
        
        public static string SaleOrder_AutomaticallyRecalculated {
            get {
                return ResourceManager.GetString("SaleOrder_AutomaticallyRecalculated", resourceCulture);
            }
        }
        
        public static string m_ReplacementPurchaseOrderCreated {
            get {
                return ResourceManager.GetString("m_ReplacementPurchaseOrderCreated", resourceCulture);
            }
        }
        
        public static string m_ReplacementPurchaseOrderNotice {
            get {
                return ResourceManager.GetString("m_ReplacementPurchaseOrderNotice", resourceCulture);
            }
        }
        
        public static string q_ReplacementItemsOnDistinctPurchaseOrders {
            get {
                return ResourceManager.GetString("q_ReplacementItemsOnDistinctPurchaseOrders", resourceCulture);
            }
        }
        
        public static string q_ReplacementItemsPurchaseOrderSplitConsequences {
            get {
                return ResourceManager.GetString("q_ReplacementItemsPurchaseOrderSplitConsequences", resourceCulture);
            }
        }
        
        public static string m_SaleOrderCopied {
            get {
                return ResourceManager.GetString("m_SaleOrderCopied", resourceCulture);
            }
        }
        
        public static string q_ReopenEstimate {
            get {
                return ResourceManager.GetString("q_ReopenEstimate", resourceCulture);
            }
        }
        
        public static string m_CopyOrder {
            get {
                return ResourceManager.GetString("m_CopyOrder", resourceCulture);
            }
        }
        
        public static string l_mergeOrders {
            get {
                return ResourceManager.GetString("l_mergeOrders", resourceCulture);
            }
        }
        
        public static string m_SaleOrdersMerged {
            get {
                return ResourceManager.GetString("m_SaleOrdersMerged", resourceCulture);
            }
        }
    }
}

// Messages the customer credit quick view reads (texts in Dictionary.resx).
namespace OMS.Resources {
    
    public partial class Dictionary {
        
        public static string m_CustomerCreditShouldContainReturnDate {
            get {
                return ResourceManager.GetString("m_CustomerCreditShouldContainReturnDate", resourceCulture);
            }
        }
        
        public static string m_DataSavedMsg {
            get {
                return ResourceManager.GetString("m_DataSavedMsg", resourceCulture);
            }
        }
        
        public static string m_OrderMustHasPositiveQuantity {
            get {
                return ResourceManager.GetString("m_OrderMustHasPositiveQuantity", resourceCulture);
            }
        }
        
        public static string m_TemplateIsNotValidMsg {
            get {
                return ResourceManager.GetString("m_TemplateIsNotValidMsg", resourceCulture);
            }
        }
    }
}

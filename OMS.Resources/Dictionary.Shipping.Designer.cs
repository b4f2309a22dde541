// Texts the shipping and warehouse screens read (texts in Dictionary.resx,
// worded from the key names).
namespace OMS.Resources {

    public partial class Dictionary {

        public static string q_ifYouWantToAddMore {
            get {
                return ResourceManager.GetString("q_ifYouWantToAddMore", resourceCulture);
            }
        }

        public static string m_pickOrderItemHasPartiallyPickedDecreasedItems {
            get {
                return ResourceManager.GetString("m_pickOrderItemHasPartiallyPickedDecreasedItems", resourceCulture);
            }
        }

        public static string m_pickOrderShipDateIsNotToday {
            get {
                return ResourceManager.GetString("m_pickOrderShipDateIsNotToday", resourceCulture);
            }
        }

        public static string m_relatedPurchaseOrderLinesNotLinked {
            get {
                return ResourceManager.GetString("m_relatedPurchaseOrderLinesNotLinked", resourceCulture);
            }
        }
    }
}

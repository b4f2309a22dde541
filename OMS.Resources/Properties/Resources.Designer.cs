// Resource class for the item receipt's forced-cost message that ItemReceiptViewModel reads.
namespace OMS.Resources.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OMS.Resources.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static string Entry => ResourceManager.GetString("Entry");
        
        public static string ItemReceipt => ResourceManager.GetString("ItemReceipt");
        
        public static string YouidonNotMakePriceAdjustmentMessage => ResourceManager.GetString("YouidonNotMakePriceAdjustmentMessage");

        public static string ReceiveItemQtyMoreThanPonQty_Caption => ResourceManager.GetString("ReceiveItemQtyMoreThanPonQty_Caption");

        public static string ReceiveItemQtyMoreThanPonQty_Message => ResourceManager.GetString("ReceiveItemQtyMoreThanPonQty_Message");
    }
}

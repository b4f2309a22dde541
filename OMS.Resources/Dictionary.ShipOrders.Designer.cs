// Texts the ship-order editor and the shipping schedule read (texts in
// Dictionary.resx, worded from the key names).
namespace OMS.Resources {

    public partial class Dictionary {

        public static string Dialogs_Label_MessageBox_EnterLabelCount {
            get {
                return ResourceManager.GetString("Dialogs_Label_MessageBox_EnterLabelCount", resourceCulture);
            }
        }

        public static string Dialogs_Label_MessageBox_LabelCount {
            get {
                return ResourceManager.GetString("Dialogs_Label_MessageBox_LabelCount", resourceCulture);
            }
        }

        public static string Message_PrintSoldToPoLabelForProcessOn {
            get {
                return ResourceManager.GetString("Message_PrintSoldToPoLabelForProcessOn", resourceCulture);
            }
        }

        public static string Dialogs_Label_ChooseDepartment {
            get {
                return ResourceManager.GetString("Dialogs_Label_ChooseDepartment", resourceCulture);
            }
        }

        public static string m_AreYouSureMergeShipOrders {
            get {
                return ResourceManager.GetString("m_AreYouSureMergeShipOrders", resourceCulture);
            }
        }

        public static string m_AreYouSureCreateInvoices {
            get {
                return ResourceManager.GetString("m_AreYouSureCreateInvoices", resourceCulture);
            }
        }

        public static string m_AreYouSureResendShippedMessage {
            get {
                return ResourceManager.GetString("m_AreYouSureResendShippedMessage", resourceCulture);
            }
        }
    }
}

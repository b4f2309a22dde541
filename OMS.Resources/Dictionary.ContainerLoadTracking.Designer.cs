// Texts the container load tracking screen reads (texts in Dictionary.resx,
// worded from the key names).
namespace OMS.Resources {

    public partial class Dictionary {

        public static string CannotApproveOrDisaproveSelectedData {
            get {
                return ResourceManager.GetString("CannotApproveOrDisaproveSelectedData", resourceCulture);
            }
        }

        public static string CannotSave_EditUomConversion {
            get {
                return ResourceManager.GetString("CannotSave_EditUomConversion", resourceCulture);
            }
        }

        public static string CannotSave_SameTrackingNumbers {
            get {
                return ResourceManager.GetString("CannotSave_SameTrackingNumbers", resourceCulture);
            }
        }

        public static string ContainerLoadInOverfilled {
            get {
                return ResourceManager.GetString("ContainerLoadInOverfilled", resourceCulture);
            }
        }

        public static string SelectPurchaseOrderError {
            get {
                return ResourceManager.GetString("SelectPurchaseOrderError", resourceCulture);
            }
        }

        public static string SelectedDifferentSex {
            get {
                return ResourceManager.GetString("SelectedDifferentSex", resourceCulture);
            }
        }

        public static string SomeItemsShouldBeLocatedInTheBin {
            get {
                return ResourceManager.GetString("SomeItemsShouldBeLocatedInTheBin", resourceCulture);
            }
        }
    }
}

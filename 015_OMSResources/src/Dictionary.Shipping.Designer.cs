// Texts the shipping and warehouse screens read; not in the first commit (texts in Dictionary.resx,
// worded from the key names).
namespace OMS.Resources {

    public partial class Dictionary {

        public static string q_ifYouWantToAddMore {
            get {
                return ResourceManager.GetString("q_ifYouWantToAddMore", resourceCulture);
            }
        }
    }
}

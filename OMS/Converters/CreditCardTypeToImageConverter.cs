/*
 * Turns a credit card type into a grey card image loaded from the application's resources, and
 * returns no image for N_A.
 */
using OMS.Models.Shared.Enums.Payment;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OMS.Converters;

[ValueConversion(typeof(bool), typeof(ImageSource))]
public class CreditCardTypeToImageConverter : IValueConverter
{
    private const string RootFolder = "pack://application:,,,/OMS;component/Resources/CreditCardTypes/";

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is CreditCardTypes type)
        {
            if (type == CreditCardTypes.N_A)
            {
                return null;
            }

            // The enum member name is the file name: a member named X loads
            // CreditCardTypes/X_grey.png. Renaming a member therefore needs a matching resource
            // file.
            string imageName = type.ToString();
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.UriSource = new Uri($"{RootFolder}{imageName}_grey.png");
            bitmapImage.EndInit();
            return bitmapImage;
        }
        // Any value that is not a CreditCardTypes throws here instead of returning no image, and
        // that includes null.
        throw new NullReferenceException("Credit card type is not defined.");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

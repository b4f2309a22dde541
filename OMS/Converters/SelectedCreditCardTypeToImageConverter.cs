/*
 * Loads the image for a selected credit card type from the application's packaged resources,
 * building the path from the enum member name plus "_color.png".
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

using OMS.Models.Shared.Enums.Payment;
using OMS.Resources;

namespace OMS.Converters;

[ValueConversion(typeof(bool), typeof(System.Windows.Media.ImageSource))]
public class SelectedCreditCardTypeToImageConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is CreditCardTypes selectedCreditCardType)
        {
            switch (selectedCreditCardType)
            {
                // These types have no image, so the target gets null.
                case CreditCardTypes.None:
                case CreditCardTypes.Gift:
                case CreditCardTypes.Unknown:
                    return default;
            }

            var selectedCreditCardTypeName = selectedCreditCardType.ToString();

            var bitmap = new BitmapImage();
            // UriSource must be set between BeginInit and EndInit; EndInit starts loading the
            // image from the pack URI.
            bitmap.BeginInit();
            bitmap.UriSource = new(@"pack://application:,,,/OMS;component/Resources/CreditCardTypes/" + selectedCreditCardTypeName + @"_color.png");
            bitmap.EndInit();
            return bitmap;
        }
        else
        {
            // Any value that is not a card type, null included, throws with a message taken from
            // the resources dictionary.
            throw new NullReferenceException(Dictionary.m_creditCardNotDefined);
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

/*
 * Selects which settings DataTemplate to display for a payment provider. The class derives from
 * DependencyObject so that each template is a dependency property, which can be set or bound in
 * XAML where the converter is declared. Convert returns whichever template is held for the bound
 * PaymentProviderType. Providers without a case, values that are not the enum, and templates left
 * unset all give null.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.Converters;

public class MerchantSettingsConverter : DependencyObject, IValueConverter
{
    /// <summary>
    /// Each registration takes its name from the matching CLR property through nameof and defaults
    /// to null. A provider whose template is never assigned therefore shows nothing.
    /// </summary>
    public static readonly DependencyProperty GeneralSettingsTemplateProperty = DependencyProperty.Register(
        nameof(GeneralSettingsTemplate),
        typeof(DataTemplate),
        typeof(MerchantSettingsConverter),
        new PropertyMetadata(default(DataTemplate)));

    public static readonly DependencyProperty CardnknoxSettingsTemplateProperty = DependencyProperty.Register(
        nameof(CardnknoxSettingsTemplate),
        typeof(DataTemplate),
        typeof(MerchantSettingsConverter),
        new PropertyMetadata(default(DataTemplate)));

    public static readonly DependencyProperty USAePaySettingsTemplateProperty = DependencyProperty.Register(
        nameof(USAePaySettingsTemplate),
        typeof(DataTemplate),
        typeof(MerchantSettingsConverter),
        new PropertyMetadata(default(DataTemplate)));

    public static readonly DependencyProperty SequelPaySettingsTemplateProperty = DependencyProperty.Register(
        nameof(SequelPaySettingsTemplate),
        typeof(DataTemplate),
        typeof(MerchantSettingsConverter),
        new PropertyMetadata(default(DataTemplate)));

    public static readonly DependencyProperty BanquestSettingsTemplateProperty = DependencyProperty.Register(
        nameof(BanquestSettingsTemplate),
        typeof(DataTemplate),
        typeof(MerchantSettingsConverter),
        new PropertyMetadata(default(DataTemplate)));

    /// <summary>
    /// The wrappers only forward to GetValue and SetValue. WPF can set dependency properties
    /// without calling them, so any extra logic added here may be skipped.
    /// </summary>
    public DataTemplate GeneralSettingsTemplate
    {
        get { return (DataTemplate)GetValue(GeneralSettingsTemplateProperty); }
        set { SetValue(GeneralSettingsTemplateProperty, value); }
    }

    public DataTemplate CardnknoxSettingsTemplate
    {
        get { return (DataTemplate)GetValue(CardnknoxSettingsTemplateProperty); }
        set { SetValue(CardnknoxSettingsTemplateProperty, value); }
    }

    public DataTemplate USAePaySettingsTemplate
    {
        get { return (DataTemplate)GetValue(USAePaySettingsTemplateProperty); }
        set { SetValue(USAePaySettingsTemplateProperty, value); }
    }

    public DataTemplate SequelPaySettingsTemplate
    {
        get { return (DataTemplate)GetValue(SequelPaySettingsTemplateProperty); }
        set { SetValue(SequelPaySettingsTemplateProperty, value); }
    }

    public DataTemplate BanquestSettingsTemplate
    {
        get { return (DataTemplate)GetValue(BanquestSettingsTemplateProperty); }
        set { SetValue(BanquestSettingsTemplateProperty, value); }
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is PaymentProviderType type)
        {
            // Adding a provider needs a new case here, plus a registered property and a wrapper
            // above. Without them the new provider falls through to null.
            switch (type)
            {
                // GeneralSettings is handled as a provider value of its own, so the general
                // settings page also comes through this switch.
                case PaymentProviderType.GeneralSettings:
                    return GeneralSettingsTemplate;
                case PaymentProviderType.Cardknox:
                    return CardnknoxSettingsTemplate;
                case PaymentProviderType.USAePay:
                    return USAePaySettingsTemplate;
                case PaymentProviderType.SequelPay:
                    return SequelPaySettingsTemplate;
                case PaymentProviderType.Banquest:
                    return BanquestSettingsTemplate;
            }
        }
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

/*
 * Makes an onboarding panel look clickable when the item enables it. It returns either a cursor or
 * an underline, depending on the binding's target type.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using OMS.Models.Shared.Enums.Onboarding;
using OMS.ViewModels.Dashboard.Onboarding;

namespace OMS.Converters;

internal class OnboardingPanelEnabledConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not OnboardingItemViewModel item)
        {
            return null;
        }

        OnboardingValueType? panelType = null;
        // The parameter must be the enum value itself, for instance supplied through x:Static. A
        // plain string leaves panelType null, so the panel counts as disabled.
        if (parameter is OnboardingValueType type)
        {
            panelType = type;
        }

        bool enabled = false;
        switch (panelType)
        {
            case OnboardingValueType.Count:
                enabled = item.CountPanelEnabled;
                break;
            case OnboardingValueType.IncorrectCount:
                enabled = item.IncorrectCountPanelEnabled;
                break;
        }
        
        // For a Cursor target, a disabled panel gets the arrow and an enabled one gets the hand.
        // Any other target gets an underline or null.
        if (targetType == typeof(Cursor))
        {
            if (!enabled)
            {
                return Cursors.Arrow;
            }
            
            return Cursors.Hand;
        }
        
        if (!enabled)
        {
            return null;
        }

        return TextDecorations.Underline;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

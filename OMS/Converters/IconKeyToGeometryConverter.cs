/*
 * Resolves a short icon key string to a Geometry. It first maps the key to a resource key, then
 * looks that resource key up in the application's resources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace OMS.Converters;

[ValueConversion(typeof(string), typeof(Geometry))]
public class IconKeyToGeometryConverter : IValueConverter
{
    /// <summary>
    /// Keys are matched case-sensitively. For example, "icon-sync" resolves to the resource named
    /// RefreshIcon.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> IconKeyToGeometryKey = new Dictionary<string, string>
    {
        ["icon-task-item"] = "UserTasksIcon",
        ["icon-ready-to-pick"] = "CheckBoxCheckedCircleIcon",
        ["icon-error"] = "DueDateIcon",
        ["icon-reminder"] = "NotificationBellIcon",
        ["icon-sync"] = "RefreshIcon"
    };

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string key || string.IsNullOrEmpty(key))
        {
            return null;
        }

        if (!IconKeyToGeometryKey.TryGetValue(key, out string geometryKey))
        {
            return null;
        }

        // Returns null when there is no current application, when the resource is missing, or when
        // the resource is not a Geometry.
        return Application.Current?.TryFindResource(geometryKey) as Geometry;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

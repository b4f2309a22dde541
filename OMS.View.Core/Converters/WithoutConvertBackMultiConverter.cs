/*
 * An abstract base for multi-value converters: subclasses supply Convert, and ConvertBack always
 * throws one shared exception instance.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    #region

    

    #endregion

    /// <summary>
    ///     Базовый конвертер, не позволяющий конвертировать обратно.
    /// </summary>
    public abstract class WithoutConvertBackMultiConverter : IMultiValueConverter
    {
        #region Implements of IValueConverter

        public abstract object Convert(
            object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture);

        public object[] ConvertBack(
            object value,
            Type[] targetTypes,
            object parameter,
            CultureInfo culture)
        {
            // The same exception object is thrown on every call, so its stack trace is replaced
            // each time it is thrown.
            throw NotImplementedConvertBackException;
        }

        #endregion

        #region Exceptions

        /// <summary>
        /// Created once during type initialization; because it is public, callers can compare a
        /// caught exception with it by reference.
        /// </summary>
        public static NotImplementedException NotImplementedConvertBackException { get; } = new NotImplementedException("Метод ConvertBack не реализован.");

        #endregion
    }
}

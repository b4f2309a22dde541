/*
 * Code-behind for a user control that loads its XAML through InitializeComponent and registers a
 * bindable boolean Show dependency property.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.View.Core.Controls
{
    #region

    

    #endregion

    public partial class BackgroundPanel : UserControl
    {
        #region Constructors

        public BackgroundPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Registered without metadata, so Show defaults to false and has no change callback.
        /// </summary>
        public static readonly DependencyProperty ShowProperty =
            DependencyProperty.Register("Show", typeof(bool), typeof(BackgroundPanel));

        #endregion

        public bool Show
        {
            get { return (bool)GetValue(ShowProperty); }
            set { SetValue(ShowProperty, value); }
        }
    }
}

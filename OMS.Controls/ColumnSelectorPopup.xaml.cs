/*
 * Code-behind for a popup column selector. Clicking the Setting element toggles the pup popup open
 * and closed, and ChangeColor recolors the shared ControlBrush resource. IsPos is a bool
 * dependency property that defaults to false and has no behaviour here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OMS.Controls;

public partial class ColumnSelectorPopup
{
    #region Properties

    public static readonly DependencyProperty IsPosProperty =
        DependencyProperty.Register(nameof(IsPos), typeof(bool), typeof(ColumnSelectorPopup),
            new PropertyMetadata(false));

    private const string ControlBrushName = "ControlBrush";

    public bool IsPos
    {
        get => (bool)GetValue(IsPosProperty);
        set => SetValue(IsPosProperty, value);
    }

    #endregion

    #region Constructor

    public ColumnSelectorPopup()
    {
        this.InitializeComponent();
        Setting.Click += Setting_Click;
    }

    #endregion

    #region Public Methods


    /// <summary>
    /// Only the Color is copied from the argument, and it is written into the existing ControlBrush
    /// object rather than replacing that resource.
    /// </summary>
    public void ChangeColor(SolidColorBrush solidColorBrush)
    {
        ((SolidColorBrush)this.Resources[ControlBrushName]).Color = solidColorBrush.Color;
    }

    #endregion

    #region Private Methods

    private void Setting_Click(object sender, RoutedEventArgs e)
    {
        this.pup.IsOpen = !this.pup.IsOpen;
    }

    #endregion
}

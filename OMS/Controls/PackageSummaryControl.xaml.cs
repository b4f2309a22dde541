/*
 * Shows pallet and case counts and hides each panel by rule. All state lives in the dependency
 * properties registered below. OnPropertyChanged is the only logic: it reads Pallets, Cases and
 * the four display flags and sets the Visibility of the two panels. PalletsLabel, Qty and
 * ShowAddOn are not read here. Visibility is recomputed only when a property changes, so until
 * some property of this type is set, the panels keep whatever visibility the markup gives them.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls;

public partial class PackageSummaryControl : UserControl
{
    public PackageSummaryControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A zero count of pallets or cases is hidden unless its DisplayWhenZero flag is on; cases
    /// show only while DisplayCases and ShowCases are both on.
    /// </summary>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        // The owner check skips inherited properties such as Width, so only this control's own
        // properties trigger a recompute. PalletsPanel is a named element assigned by
        // InitializeComponent, so a change raised before then would otherwise dereference null.
        // CasesPanel is then used without its own check.
        if (e.Property.OwnerType != typeof(PackageSummaryControl) || PalletsPanel == null)
        {
            return;
        }

        // Example: Pallets 0 with DisplayPalletsWhenZero false collapses the panel, while Pallets
        // 2.5 shows it whatever the flag.
        PalletsPanel.Visibility = Pallets != 0 || DisplayPalletsWhenZero ? Visibility.Visible : Visibility.Collapsed;
        // DisplayCases and ShowCases must both be true before the count rule counts at all: with
        // ShowCases false, Cases 10 is still collapsed.
        CasesPanel.Visibility = DisplayCases && ShowCases && (Cases != 0 || DisplayCasesWhenZero) ? Visibility.Visible : Visibility.Collapsed;
    }

    public string PalletsLabel
    {
        get => (string) GetValue(PalletsLabelProperty);
        set => SetValue(PalletsLabelProperty, value);
    }

    public decimal Pallets
    {
        get => (decimal) GetValue(PalletsProperty);
        set => SetValue(PalletsProperty, value);
    }

    public decimal Cases
    {
        get => (decimal) GetValue (CasesProperty);
        set => SetValue(CasesProperty, value);
    }

    public decimal Qty
    {
        get => (decimal) GetValue(QtyProperty);
        set => SetValue(QtyProperty, value);
    }

    public bool ShowAddOn
    {
        get => (bool) GetValue(ShowAddOnProperty);
        set => SetValue(ShowAddOnProperty, value);
    }

    public bool DisplayPalletsWhenZero
    {
        get => (bool)GetValue(DisplayPalletsWhenZeroProperty);
        set => SetValue(DisplayPalletsWhenZeroProperty, value);
    }

    public bool DisplayCasesWhenZero
    {
        get => (bool)GetValue(DisplayCasesWhenZeroProperty);
        set => SetValue(DisplayCasesWhenZeroProperty, value);
    }

    public bool DisplayCases
    {
        get => (bool)GetValue(DisplayCasesProperty);
        set => SetValue(DisplayCasesProperty, value);
    }

    public bool ShowCases
    {
        get => (bool)GetValue(ShowCasesProperty);
        set => SetValue(ShowCasesProperty, value);
    }

    /// <summary>
    /// The default label is read from the resource dictionary once, when this static field
    /// initializes, so later changes to that resource do not alter the default.
    /// </summary>
    public static readonly DependencyProperty PalletsLabelProperty =
        DependencyProperty.Register(nameof(PalletsLabel), typeof (string), typeof (PackageSummaryControl), new PropertyMetadata(OMS.Resources.Dictionary.l_Pallets));
    /// <summary>
    /// Decimal defaults are written as 0.0m because Register rejects a default whose type differs
    /// from the property type, and a plain 0 would be an int.
    /// </summary>
    public static readonly DependencyProperty PalletsProperty =
        DependencyProperty.Register(nameof(Pallets), typeof (decimal), typeof (PackageSummaryControl), new PropertyMetadata(0.0m));
    public static readonly DependencyProperty CasesProperty =
        DependencyProperty.Register(nameof(Cases), typeof (decimal), typeof (PackageSummaryControl), new PropertyMetadata(0.0m));
    public static readonly DependencyProperty QtyProperty =
        DependencyProperty.Register(nameof(Qty), typeof (decimal), typeof (PackageSummaryControl), new PropertyMetadata(0.0m));
    public static readonly DependencyProperty ShowAddOnProperty =
        DependencyProperty.Register(nameof(ShowAddOn), typeof (bool), typeof (PackageSummaryControl), new PropertyMetadata(false));
    /// <summary>
    /// The WhenZero flags default to true, so zero counts are shown unless a consumer turns a flag
    /// off.
    /// </summary>
    public static readonly DependencyProperty DisplayPalletsWhenZeroProperty =
        DependencyProperty.Register(nameof(DisplayPalletsWhenZero), typeof (bool), typeof (PackageSummaryControl), new PropertyMetadata(true));
    public static readonly DependencyProperty DisplayCasesWhenZeroProperty =
        DependencyProperty.Register(nameof(DisplayCasesWhenZero), typeof (bool), typeof (PackageSummaryControl), new PropertyMetadata(true));
    public static readonly DependencyProperty DisplayCasesProperty =
        DependencyProperty.Register(nameof(DisplayCases), typeof (bool), typeof (PackageSummaryControl), new PropertyMetadata(true));
    public static readonly DependencyProperty ShowCasesProperty =
        DependencyProperty.Register(nameof(ShowCases), typeof (bool), typeof (PackageSummaryControl), new PropertyMetadata(true));
}

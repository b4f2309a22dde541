/*
 * Defines three nullable decimal dependency properties on the control so their values can be
 * supplied through data binding, styles or code. Apart from those properties, the control only
 * loads its markup.
 */
using System.Windows;

namespace OMS.UserControls.LandedCost;

public partial class LandedCostSummaryControl
{
    /// <summary>
    /// The default is decimal.Zero, so an unset property reads back as 0 rather than null. Null
    /// appears only when it is explicitly assigned or bound.
    /// </summary>
    public static readonly DependencyProperty CogsProperty = DependencyProperty.Register(nameof(Cogs), typeof(decimal?), typeof(LandedCostSummaryControl), new PropertyMetadata(decimal.Zero));

    public static readonly DependencyProperty LandedCostProperty = DependencyProperty.Register(nameof(LandedCost), typeof(decimal?), typeof(LandedCostSummaryControl), new PropertyMetadata(decimal.Zero));

    public static readonly DependencyProperty GrossMarginPercentProperty = DependencyProperty.Register(nameof(GrossMarginPercent), typeof(decimal?), typeof(LandedCostSummaryControl), new PropertyMetadata(decimal.Zero));

    public LandedCostSummaryControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// These wrappers only forward to GetValue and SetValue. Bindings write the value directly, so
    /// logic added here would be bypassed.
    /// </summary>
    public decimal? Cogs
    {
        get => (decimal?)GetValue(CogsProperty);
        set => SetValue(CogsProperty, value);
    }

    public decimal? LandedCost
    {
        get => (decimal?)GetValue(LandedCostProperty);
        set => SetValue(LandedCostProperty, value);
    }
    public decimal? GrossMarginPercent
    {
        get => (decimal?)GetValue(GrossMarginPercentProperty);
        set => SetValue(GrossMarginPercentProperty, value);
    }
}

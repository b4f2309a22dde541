/*
 * Dialog content that shows a rate and quantity, plus an optional description and tag, for
 * editing, and hands back an AddItemPOSDialogResult. Initialize copies the incoming result into
 * dependency properties that the XAML can bind to, sizes the dialog and wires the OK and Cancel
 * buttons. OK returns a new result built from the current property values, and Cancel returns null
 * through the same DialogContainer.
 */
using OMS.Domain.Enums;
using OMS.Domain.Models.PointOfSale;
using OMS.View.Core.Controls.Dialog;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PointOfSale;

/// <summary>
/// Interaction logic for RateAndQtyDialog.xaml
/// </summary>
public partial class RateAndQtyDialog : BaseDialogContent<AddItemPOSDialogResult>
{
    /// <summary>
    /// These values are stored as dependency properties so the XAML can bind to them, and edits
    /// made through those bindings are in place when OK reads them.
    /// </summary>
    public static readonly DependencyProperty RateProperty =
            DependencyProperty.Register("Rate", typeof(decimal?), typeof(RateAndQtyDialog), new PropertyMetadata(null));

    public static readonly DependencyProperty QtyProperty =
        DependencyProperty.Register("Qty", typeof(decimal?), typeof(RateAndQtyDialog), new PropertyMetadata(null));

    public static readonly DependencyProperty ItemNameProperty =
        DependencyProperty.Register("ItemName", typeof(string), typeof(RateAndQtyDialog), new PropertyMetadata(null));

    public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.Register("Description", typeof(string), typeof(RateAndQtyDialog), new PropertyMetadata(null));

    public static readonly DependencyProperty TagProperty =
    DependencyProperty.Register("Tag", typeof(string), typeof(RateAndQtyDialog), new PropertyMetadata(null));

    public static readonly DependencyProperty ShowDescriptionAndTagProperty =
    DependencyProperty.Register("ShowDescriptionAndTag", typeof(bool), typeof(RateAndQtyDialog), new PropertyMetadata(false));

    /// <summary>
    /// Registered as an attached property, but read and written through the instance Mode wrapper
    /// below; it defaults to the enum's default value.
    /// </summary>
    public static readonly DependencyProperty ModeProperty = DependencyProperty.RegisterAttached("Mode", typeof(ControlMode), typeof(RateAndQtyDialog), new PropertyMetadata(default(ControlMode)));

    public RateAndQtyDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This must run before the buttons do anything, and only once per instance, because each call
    /// attaches another pair of click handlers.
    /// </summary>
    public override void Initialize(AddItemPOSDialogResult param)
    {
        base.Initialize(param);
        Rate = param.Rate;
        Qty = param.Qty;
        Mode = param.Mode;
        ItemName = param.ItemName;
        Description = param.Description;
        ShowDescriptionAndTag = param.ShowDescriptionAndTag;
        // Without the description and tag fields, the dialog shrinks to a fixed 280 by 300 size;
        // otherwise the size set in XAML stays.
        if (!ShowDescriptionAndTag)
        {
            Height = 300; Width = 280;
        }
        BtnCancel.Click += BtnCancel_Click;
        BtnOk.Click += BtnOk_Click;
    }

    /// <summary>
    /// There is no asynchronous work, so this runs the synchronous Initialize and returns a task
    /// that has already completed.
    /// </summary>
    public override Task InitializeAsync(AddItemPOSDialogResult param)
    {
        Initialize(param);

        return Task.CompletedTask;
    }

    private void BtnOk_Click(object sender, RoutedEventArgs e)
    {
        // Marks the routed Click event as handled, so ancestor elements do not also react to it.
        e.Handled = true;
        // Only Qty, Rate, Description and Tag go into the result, read from the current property
        // values so that bound edits are included; ItemName and Mode are not copied back.
        base.DialogContainer.SetResult(new AddItemPOSDialogResult { Qty = Qty, Rate = Rate, Description = Description, Tag = Tag});
    }

    private void BtnCancel_Click(object sender, RoutedEventArgs e)
    {
        // A null result is how cancellation reaches whoever reads the DialogContainer result, as
        // opposed to the populated object that OK returns.
        base.DialogContainer.SetResult(null);
    }

    public decimal? Rate
    {
        get { return (decimal?)GetValue(RateProperty); }
        set { SetValue(RateProperty, value); }
    }
    public decimal? Qty
    {
        get { return (decimal?)GetValue(QtyProperty); }
        set { SetValue(QtyProperty, value); }
    }

    public string ItemName
    {
        get { return (string)GetValue(ItemNameProperty); }
        set { SetValue(ItemNameProperty, value); }
    }

    public string Description
    {
        get { return (string)GetValue(DescriptionProperty); }
        set { SetValue(DescriptionProperty, value); }
    }

    public string Tag
    {
        get { return (string)GetValue(TagProperty); }
        set { SetValue(TagProperty, value); }
    }

    public bool ShowDescriptionAndTag
    {
        get { return (bool)GetValue(ShowDescriptionAndTagProperty); }
        set { SetValue(ShowDescriptionAndTagProperty, value); }
    }
    public ControlMode Mode
    {
        get { return (ControlMode)GetValue(ModeProperty); }
        set { SetValue(ModeProperty, value); }
    }
}

/*
 * Renders one card-readiness status as a colored pill with an optional remedy button, and redraws
 * it whenever Status, DisplayMode or RemedyCommand changes. Each of the three property callbacks
 * goes into ApplyStatus, which decides visibility, picks the text for the status and mode, and
 * looks up the tone brushes by resource key through ApplyPillBrushes and ApplyRemedyButton. Every
 * render starts from the current property values, so the callbacks can arrive in any order and the
 * last one leaves the chip matching all three. Description is only stored as a dependency
 * property, and nothing in this class reads it.
 */
using OMS.ViewModels.Core.Helpers;

namespace OMS.Controls.Payment;

using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Lightweight colored chip showing how ready a card is for the merchants.
/// Three tones tied to priority — success (ready), warning (half covered), danger (not compatible). Hidden when there is no status,
/// and in coverage mode also when the card is ready.
/// </summary>
public partial class CardReadinessChipControl : UserControl
{
    public CardReadinessChipControl()
    {
        InitializeComponent();
        // Status defaults to null, and no change callback runs for a default value, so the chip is
        // collapsed by hand here and stays hidden until a non-null status is applied.
        Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Null means there is no status and collapses the chip; OnStatusChanged renders each new
    /// value.
    /// </summary>
    public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(
        nameof(Status),
        typeof(CardMerchantReadinessStatus?),
        typeof(CardReadinessChipControl),
        new PropertyMetadata(null, OnStatusChanged));

    public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(
        nameof(Description),
        typeof(string),
        typeof(CardReadinessChipControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Defaults to Charge, the only mode in which the remedy button can appear and in which
    /// HalfCovered reads "Not set up here".
    /// </summary>
    public static readonly DependencyProperty DisplayModeProperty = DependencyProperty.Register(
        nameof(DisplayMode),
        typeof(CardChipDisplayMode),
        typeof(CardReadinessChipControl),
        new PropertyMetadata(CardChipDisplayMode.Charge, OnDisplayModeChanged));

    /// <summary>
    /// Changing the command redraws the chip, because ApplyRemedyButton shows the button only while
    /// a command is set.
    /// </summary>
    public static readonly DependencyProperty RemedyCommandProperty = DependencyProperty.Register(
        nameof(RemedyCommand),
        typeof(System.Windows.Input.ICommand),
        typeof(CardReadinessChipControl),
        new PropertyMetadata(null, OnRemedyCommandChanged));

    public CardMerchantReadinessStatus? Status
    {
        get => (CardMerchantReadinessStatus?)GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public CardChipDisplayMode DisplayMode
    {
        get => (CardChipDisplayMode)GetValue(DisplayModeProperty);
        set => SetValue(DisplayModeProperty, value);
    }

    public System.Windows.Input.ICommand? RemedyCommand
    {
        get => (System.Windows.Input.ICommand?)GetValue(RemedyCommandProperty);
        set => SetValue(RemedyCommandProperty, value);
    }

    private static void OnStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((CardReadinessChipControl)d).ApplyStatus((CardMerchantReadinessStatus?)e.NewValue);
    }

    /// <summary>
    /// The mode decides both visibility (Ready is hidden in Coverage) and the HalfCovered text, so
    /// a mode change redraws the current status.
    /// </summary>
    private static void OnDisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (CardReadinessChipControl)d;
        control.ApplyStatus(control.Status);
    }

    private static void OnRemedyCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (CardReadinessChipControl)d;
        control.ApplyStatus(control.Status);
    }

    private void ApplyStatus(CardMerchantReadinessStatus? status)
    {
        // Example: Ready in Coverage mode collapses the chip, while Ready in Charge mode shows the
        // success-toned "Ready" pill.
        if (status is null || (status == CardMerchantReadinessStatus.Ready && DisplayMode == CardChipDisplayMode.Coverage))
        {
            Visibility = Visibility.Collapsed;
            return;
        }

        Visibility = Visibility.Visible;
        // Reset remedy button on every render so a previous halfCovered/notCompatible state will not leak into a fresh status render. Re-applied
        // below only on the branches that want the action (charge mode with a remedy command).
        RemedyButton.Visibility = Visibility.Collapsed;

        // status.Value cannot throw here because null returned above; a value that matches none of
        // the cases keeps the text and brushes from the previous render.
        switch (status.Value)
        {
            case CardMerchantReadinessStatus.Ready:
                ChipText.Text = "Ready";
                ApplyPillBrushes("SuccessPillBackgroundBrush", "SuccessPillBorderBrush", "SuccessPillForegroundBrush");
                break;
            case CardMerchantReadinessStatus.HalfCovered:
                ChipText.Text = DisplayMode == CardChipDisplayMode.Coverage ? "Some merchants" : "Not set up here";
                ApplyPillBrushes("WarningPillBackgroundBrush", "WarningPillBorderBrush", "WarningPillForegroundBrush");
                // This must come after the reset above, because ApplyRemedyButton only ever makes
                // the button visible and may decline and return.
                ApplyRemedyButton("Enter card again", "WarningPillBorderBrush", "WarningPillForegroundBrush");
                break;
            case CardMerchantReadinessStatus.NotCompatible:
                ChipText.Text = "Needs re-entry";
                ApplyPillBrushes("DangerPillBackgroundBrush", "DangerPillBorderBrush", "DangerPillForegroundBrush");
                ApplyRemedyButton("Enter card details", "DangerPillBorderBrush", "DangerPillForegroundBrush");
                break;
        }

        // Set after the switch so that every visible state gets the one-pixel outline, whichever
        // branch ran.
        ChipBorder.BorderThickness = new Thickness(1);
    }

    private void ApplyRemedyButton(string label, string borderKey, string foregroundKey)
    {
        // In Coverage mode or with no command, the button keeps the collapsed state that
        // ApplyStatus gave it.
        if (DisplayMode != CardChipDisplayMode.Charge || RemedyCommand == null)
        {
            return;
        }

        RemedyButton.Content = label;
        RemedyButton.Visibility = Visibility.Visible;

        // If a key is not found, the button keeps whatever brush it already had.
        if (TryFindResource(borderKey) is System.Windows.Media.Brush border)
        {
            RemedyButton.BorderBrush = border;
        }

        if (TryFindResource(foregroundKey) is System.Windows.Media.Brush foreground)
        {
            RemedyButton.Foreground = foreground;
        }
    }

    private void ApplyPillBrushes(string backgroundKey, string borderKey, string foregroundKey)
    {
        // Each key is looked up on its own, so one missing resource leaves only that brush
        // unchanged; TryFindResource searches up the element tree and then the application
        // resources, so an ancestor can override a tone.
        if (TryFindResource(backgroundKey) is System.Windows.Media.Brush bg)
        {
            ChipBorder.Background = bg;
        }
        if (TryFindResource(borderKey) is System.Windows.Media.Brush border)
        {
            ChipBorder.BorderBrush = border;
        }
        if (TryFindResource(foregroundKey) is System.Windows.Media.Brush fg)
        {
            ChipText.Foreground = fg;
        }
    }
}

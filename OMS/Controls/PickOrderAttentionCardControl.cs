/*
 * Lookless card control that carries an order's attention state: a flag, a memo, who raised it and
 * when, per-line attention items, and an edit command with its parameter. Every value is a
 * dependency property set or bound by a consumer. The static constructor makes WPF look up a style
 * keyed by this type, and its template does all display and wiring. The class itself reads none of
 * these values.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.Controls;

public class PickOrderAttentionCardControl : Control
{
    public bool AttentionNeeded
    {
        get => (bool)GetValue(AttentionNeededProperty);
        set => SetValue(AttentionNeededProperty, value);
    }

    public string AttentionNeededMemo
    {
        get => (string)GetValue(AttentionNeededMemoProperty);
        set => SetValue(AttentionNeededMemoProperty, value);
    }

    public string AttentionNeededByUserName
    {
        get => (string)GetValue(AttentionNeededByUserNameProperty);
        set => SetValue(AttentionNeededByUserNameProperty, value);
    }

    public DateTime? AttentionNeededDate
    {
        get => (DateTime?)GetValue(AttentionNeededDateProperty);
        set => SetValue(AttentionNeededDateProperty, value);
    }

    public IEnumerable LineAttentionItems
    {
        get => (IEnumerable)GetValue(LineAttentionItemsProperty);
        set => SetValue(LineAttentionItemsProperty, value);
    }

    public ICommand EditCommand
    {
        get => (ICommand)GetValue(EditCommandProperty);
        set => SetValue(EditCommandProperty, value);
    }

    public object EditCommandParameter
    {
        get => GetValue(EditCommandParameterProperty);
        set => SetValue(EditCommandParameterProperty, value);
    }

    public static readonly DependencyProperty AttentionNeededProperty =
        DependencyProperty.Register(nameof(AttentionNeeded), typeof(bool), typeof(PickOrderAttentionCardControl),
            new PropertyMetadata(false));

    public static readonly DependencyProperty AttentionNeededMemoProperty =
        DependencyProperty.Register(nameof(AttentionNeededMemo), typeof(string), typeof(PickOrderAttentionCardControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty AttentionNeededByUserNameProperty =
        DependencyProperty.Register(nameof(AttentionNeededByUserName), typeof(string), typeof(PickOrderAttentionCardControl),
            new PropertyMetadata(null));

    /// <summary>
    /// Nullable with a null default, so a card with no recorded date passes null to the template.
    /// </summary>
    public static readonly DependencyProperty AttentionNeededDateProperty =
        DependencyProperty.Register(nameof(AttentionNeededDate), typeof(DateTime?), typeof(PickOrderAttentionCardControl),
            new PropertyMetadata(null));

    /// <summary>
    /// Any IEnumerable is accepted. A bound items view updates on adds and removes only if the
    /// collection implements INotifyCollectionChanged.
    /// </summary>
    public static readonly DependencyProperty LineAttentionItemsProperty =
        DependencyProperty.Register(nameof(LineAttentionItems), typeof(IEnumerable), typeof(PickOrderAttentionCardControl),
            new PropertyMetadata(null));

    /// <summary>
    /// The command and its parameter are only stored here. The class never executes EditCommand, so
    /// it runs only through whatever the template binds it to, and the default null command does
    /// nothing.
    /// </summary>
    public static readonly DependencyProperty EditCommandProperty =
        DependencyProperty.Register(nameof(EditCommand), typeof(ICommand), typeof(PickOrderAttentionCardControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty EditCommandParameterProperty =
        DependencyProperty.Register(nameof(EditCommandParameter), typeof(object), typeof(PickOrderAttentionCardControl),
            new PropertyMetadata(null));

    static PickOrderAttentionCardControl()
    {
        // Points the default style key at this type. Without it, no template is found and the card
        // renders nothing.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PickOrderAttentionCardControl), new FrameworkPropertyMetadata(typeof(PickOrderAttentionCardControl)));
    }
}

// Stand-in for Microsoft.Xaml.Behaviors.Wpf (not served by NuGet here): the attached Behaviors/Triggers lists.
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

public static class Interaction
{
    private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
        "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

    private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
        "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

    /// <summary>The element's behaviors, created (and attached to the element) on first use.</summary>
    public static BehaviorCollection GetBehaviors(DependencyObject obj)
    {
        if (obj == null) throw new ArgumentNullException(nameof(obj));
        var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
        if (behaviors == null)
        {
            behaviors = new BehaviorCollection();
            obj.SetValue(BehaviorsProperty, behaviors);
            behaviors.Attach(obj);
        }
        return behaviors;
    }

    /// <summary>The element's triggers, created (and attached to the element) on first use.</summary>
    public static TriggerCollection GetTriggers(DependencyObject obj)
    {
        if (obj == null) throw new ArgumentNullException(nameof(obj));
        var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
        if (triggers == null)
        {
            triggers = new TriggerCollection();
            obj.SetValue(TriggersProperty, triggers);
            triggers.Attach(obj);
        }
        return triggers;
    }
}

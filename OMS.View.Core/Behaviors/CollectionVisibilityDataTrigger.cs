/*
 * Shows or collapses the associated element depending on whether the bound collection matches the
 * entries in Values. The trigger funnels four events into InvokeCheck: binding changes, change
 * notifications from the collection, and changes to ConditionType or Values. InvokeCheck runs
 * Compare and sets Visibility from the result. When the bound value implements
 * INotifyCollectionChanged, the trigger subscribes through CollectionChangedEventManager and keeps
 * the collection in _collection so that OnDetaching can remove the handler.
 */
using Microsoft.Xaml.Behaviors;
using Microsoft.Xaml.Behaviors.Core;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace OMS.View.Core.Behaviors
{
    public class CollectionVisibilityDataTrigger : PropertyChangedTrigger
    {
        /// <summary>
        /// The default mode is Or, and changing the mode re-runs the check through OnChanged.
        /// </summary>
        public static readonly DependencyProperty ConditionTypeProperty = DependencyProperty.Register(
            nameof(ConditionType), typeof(CollectionComparisonConditionType), typeof(CollectionVisibilityDataTrigger), new PropertyMetadata(CollectionComparisonConditionType.Or, OnChanged));

        public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register(
            nameof(Values), typeof(ValuesList), typeof(CollectionVisibilityDataTrigger), new PropertyMetadata(null, OnChanged));

        private INotifyCollectionChanged _collection;

        /// <summary>
        /// The list is assigned per instance rather than as the metadata default, so items added in
        /// XAML go into a list owned by this trigger alone.
        /// </summary>
        public CollectionVisibilityDataTrigger()
        {
            Values = new ValuesList();
        }

        public CollectionComparisonConditionType ConditionType
        {
            get => (CollectionComparisonConditionType)GetValue(ConditionTypeProperty);
            set => SetValue(ConditionTypeProperty, value);
        }

        public ValuesList Values
        {
            get => (ValuesList)GetValue(ValuesProperty);
            set => SetValue(ValuesProperty, value);
        }

        /// <summary>
        /// args is null when called from OnAttached or OnChanged, and then only the check runs.
        /// Otherwise the new bound value is inspected. If it raises collection changes, later
        /// additions and removals re-run the check as well.
        /// </summary>
        protected override void EvaluateBindingChange(object args)
        {
            // The check runs before the subscription, so visibility reflects the current contents
            // even when the new value raises no change notifications.
            InvokeCheck();

            if (args == null)
                return;
            DependencyPropertyChangedEventArgs arg = (DependencyPropertyChangedEventArgs)args;
            INotifyCollectionChanged collection = arg.NewValue as INotifyCollectionChanged;
            if (collection != null)
            {
                _collection = collection;
                CollectionChangedEventManager.AddHandler(collection, Collection_CollectionChanged);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            EvaluateBindingChange(null);
        }

        protected override void OnDetaching()
        {
            if (_collection != null)
            {
                CollectionChangedEventManager.RemoveHandler(_collection, Collection_CollectionChanged);
            }

            base.OnDetaching();
        }

        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InvokeCheck();
        }

        private static void OnChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((CollectionVisibilityDataTrigger)sender).EvaluateBindingChange(null);
        }

        private void InvokeCheck()
        {
            var compare = Compare();
            var element = AssociatedObject as UIElement;
            if (element != null)
                element.Visibility = compare ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Or returns true as soon as any bound item is in Values. And returns true only when every
        /// entry of Values appears among the bound items, so an empty Values list gives true.
        /// Example: with bound {A,B} and Values {B,C}, Or gives true because of B, while And gives
        /// false because C is missing. A binding that is not enumerable, or no associated object,
        /// gives false, which collapses the element.
        /// </summary>
        private bool Compare()
        {
            if (AssociatedObject != null)
            {
                var bindings = Binding as IEnumerable;
                if (bindings != null)
                {
                    switch (ConditionType)
                    {
                        case CollectionComparisonConditionType.Or:
                            foreach (var value in bindings)
                            {
                                if (Values.Contains(value))
                                    return true;
                            }
                            break;
                        case CollectionComparisonConditionType.And:
                            var bnings = bindings.Cast<object>();
                            return Values.All(c => bnings.Contains(c));
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// This is a plain List&lt;object&gt; subtype, and Compare checks membership with its Contains,
    /// which uses object equality.
    /// </summary>
    public class ValuesList : List<object>
    {
    }
}

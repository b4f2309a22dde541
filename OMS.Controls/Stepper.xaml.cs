/*
 * Draws a row of step buttons from a list of step view models and highlights every step up to the
 * selected one. Setting ItemsList fills the inner ItemsControl and stacks its item presenters so
 * that earlier ones sit on top. Setting Value, and loading, later walks those presenters in that
 * stacking order and marks each button whose position is at or before the value's index. Clicks go
 * through ChangeValueCommand to the item's parent view model rather than setting Value here, so
 * the highlight moves only when Value is changed from outside. Both the marking and the load step
 * wait 250 ms so that the generated containers exist first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.ViewModels.Core.Stepper;
using OMS.View.Core.Extensions;
using MireDex.Client.Commands;
using OMS.Core.Base.Events;
using System.Windows.Controls;
using System.Windows;
using System.Threading.Tasks;
using OMS.View.Core.Controls;

namespace OMS.Controls
{
    public partial class Stepper : UserControl
    {
        public static readonly DependencyProperty ItemsListProperty =
            DependencyProperty.Register(nameof(ItemsList),
                typeof(IList<IStepperItemViewModel>),
                typeof(Stepper),
                new PropertyMetadata(null, OnItemsListChanged));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value),
            typeof(IStepperItemViewModel),
            typeof(Stepper),
            new PropertyMetadata(null, ValueChanged));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(Stepper), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// A new command is built on each read, so a binding that reads it once keeps that
        /// instance.
        /// </summary>
        public DelegateCommand ChangeValueCommand => new DelegateCommand<IStepperItemViewModel>(ChangeValue);

        public IList<IStepperItemViewModel> ItemsList
        {
            get => (IList<IStepperItemViewModel>)GetValue(ItemsListProperty);
            set => SetValue(ItemsListProperty, value);
        }

        public IStepperItemViewModel Value
        {
            get => (IStepperItemViewModel)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public Stepper()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Stepper)?.ValueChanged();
        }

        /// <summary>
        /// The work is posted through the synchronization context captured here, so this must be
        /// called on the UI thread; the 250 ms wait gives the ItemsControl time to generate its
        /// presenters.
        /// </summary>
        public void ValueChanged()
        {
            Task.Delay(250).ContinueWith(x =>
            {
                // Sorting by descending z-index restores item order, because OnItemsListChanged
                // gave the first presenter the highest index. With 4 items and the third one as
                // Value, valueIndex is 2, so buttons 0, 1 and 2 are marked and button 3 is
                // cleared.
                var panels = ItemsControl
                    ?.FindVisualChildren<ContentPresenter>()
                    .OrderByDescending(Panel.GetZIndex)
                    .ToList();

                if (panels?.Count > 0 && Value != null)
                {
                    // If Value is not among the Items, IndexOf gives -1 and every button is
                    // unmarked.
                    var valueIndex = ItemsControl!.Items.IndexOf(Value);
                    for (var i = 0; i < panels.Count; i++)
                    {
                        var button = panels[i].FindVisualChildren<Button>().FirstOrDefault();
                        if (button != null)
                        {
                            if (valueIndex >= i)
                            {
                                button.SetIsMarked(true);
                            }
                            else
                            {
                                button.SetIsMarked(false);
                            }
                        }
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Steps that cannot be selected are ignored; otherwise the click goes to the parent view
        /// model, and nothing happens when that is null.
        /// </summary>
        private void ChangeValue(IStepperItemViewModel value)
        {
            if (!value.CanBeSelected)
            {
                return;
            }

            value.ParentViewModel?.ClickStatus(value);
        }

        private static void OnItemsListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Stepper)?.OnItemsListChanged();
        }

        public void OnItemsListChanged()
        {
            // A null or empty list leaves the previous ItemsSource in place.
            if (ItemsList?.Count > 0)
            {
                ItemsControl!.ItemsSource = ItemsList;
                // UpdateLayout forces container generation now, so the presenters can be found on
                // the next line.
                ItemsControl.UpdateLayout();
                var panels = ItemsControl?.FindVisualChildren<ContentPresenter>().ToList();

                if (panels?.Count > 0)
                {
                    // Gives earlier items a higher z-index so they draw over later ones. With 4
                    // items, presenters 0, 1 and 2 get 3, 2 and 1; the last keeps the default 0.
                    // The loop stops early if there are fewer presenters than items.
                    for (var i = ItemsList.Count - 1; i > 0 && ItemsList.Count - i - 1 < panels.Count; i--)
                    {
                        Panel.SetZIndex(panels[ItemsList.Count - i - 1], i);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once, because the handler detaches itself first; ValueChanged adds its own 250 ms
        /// wait, so marking happens about 500 ms after load.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;

            OnItemsListChanged();
            Task.Delay(250).ContinueWith(x =>
            {
                ValueChanged();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}

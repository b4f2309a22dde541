/*
 * Shows an InfoBox popup beside the attached element each time it becomes visible. A change of
 * IsVisible to true starts ShowPopupAsync without waiting for it. After half a second, that method
 * creates the popup on first use from Placement, Type, HeaderText and BodyText, or reopens the
 * existing one. It then hands the debouncer an action that closes the popup after five seconds.
 * The popup instance is kept and reused, so the dependency property values are copied into it only
 * once.
 */
using MireDex.Client.Utils;
using Microsoft.Xaml.Behaviors;
using Microsoft.VisualStudio.Threading;
using OMS.View.Core.Enums;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using OMS.View.Core.Controls;

namespace OMS.View.Core.Behaviors
{
    public class InfoBoxBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.Register(
                nameof(Placement),
                typeof(PlacementMode),
                typeof(InfoBoxBehavior),
                new PropertyMetadata(PlacementMode.Bottom));

        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register(
                "HeaderText",
                typeof(string),
                typeof(InfoBoxBehavior),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty BodyTextProperty =
            DependencyProperty.Register(
                "BodyText",
                typeof(string),
                typeof(InfoBoxBehavior),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register(
                "Type",
                typeof(InfoBoxType),
                typeof(InfoBoxBehavior),
                new PropertyMetadata(InfoBoxType.Info));

        /// <summary>
        /// One debouncer per behavior receives every close request, each with a five-second delay.
        /// </summary>
        private readonly Debouncer _debouncer = new();
        /// <summary>
        /// This stays null until the first show and is never cleared afterwards.
        /// </summary>
        private InfoBox _popup;

        public PlacementMode Placement
        {
            get { return (PlacementMode)GetValue(PlacementProperty); }
            set { SetValue(PlacementProperty, value); }
        }

        public InfoBoxType Type
        {
            get { return (InfoBoxType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public string BodyText
        {
            get { return (string)GetValue(BodyTextProperty); }
            set { SetValue(BodyTextProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.IsVisibleChanged += AssociatedObject_IsVisibleChanged;
        }

        private void AssociatedObject_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            object value = e.NewValue;

            // Only a change to false is ignored. Becoming visible starts a show.
            if (value is bool @bool && !@bool)
                return;

            // The task is discarded with Forget, so the handler returns at once and the delay runs
            // in the background.
            ShowPopupAsync().Forget();
        }

        private async Task ShowPopupAsync()
        {
            try
            {
                await Task.Delay(500);

                if (_popup == null)
                {
                    // Header, body, type and placement are captured here only. Later changes to
                    // the behavior's properties do not reach a popup that already exists.
                    _popup = new InfoBox
                    {
                        PlacementTarget = AssociatedObject,
                        Placement = Placement,
                        StaysOpen = false,
                        Type = Type,
                        HeaderText = HeaderText,
                        BodyText = BodyText,
                        IsOpen = true,
                    };
                }
                else
                {
                    _popup.IsOpen = true;
                }

                _debouncer.Debounce(TimeSpan.FromSeconds(5), () =>
                {
                    _popup.IsOpen = false;
                });
            }
            catch (Exception ex)
            {
                // Failures during the delay, creation or debounce setup are written to the
                // console, so they do not escape the discarded task.
                Console.WriteLine(ex);
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.IsVisibleChanged -= AssociatedObject_IsVisibleChanged;
        }
    }
}

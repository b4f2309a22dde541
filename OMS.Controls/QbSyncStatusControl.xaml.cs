/*
 * Shows an entity's sync state with a synced icon, a broken-record icon and an error panel, all
 * named in XAML and driven by dependency properties whose change callbacks write visibility, size
 * and tooltips straight onto those elements. Status chooses which elements show, LastSyncDate
 * fills the synced icon's tooltip, and Size resizes both icons. A callback runs only when a value
 * differs from the previous one, so the defaults never reach it and the constructor sets the
 * starting state by hand. ShowErrorMessage must already be true when Status becomes
 * BrokenSyncDueToError for the error panel to appear.
 */
using System;
using OMS.Shared.Common.Enums;
using System.Windows;
using System.Windows.Controls;


namespace OMS.Controls
{
    /// <summary>
    /// Interaction logic for QbSyncStatusControl.xaml
    /// </summary>
    public partial class QbSyncStatusControl
    {
        /// <summary>
        /// The default NotSynced never raises the callback for a control whose Status is left
        /// unset, so the constructor's hiding stands in for that state.
        /// </summary>
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register(nameof(Status), typeof(EntitySyncStatus), typeof(QbSyncStatusControl),
                new PropertyMetadata(EntitySyncStatus.NotSynced, StatusPropertyChangedCallback));

        public static readonly DependencyProperty LastSyncDateProperty =
            DependencyProperty.Register(nameof(LastSyncDate), typeof(DateTime?), typeof(QbSyncStatusControl),
                new PropertyMetadata(null, LastSyncDatePropertyChangedCallback));

        /// <summary>
        /// The default 0.0 raises no callback, so the icons keep their XAML size until Size is
        /// given a different value.
        /// </summary>
        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register(nameof(Size), typeof(double), typeof(QbSyncStatusControl),
                new PropertyMetadata(0.0, SizePropertyChangedCallback));

        /// <summary>
        /// Has no callback of its own; its value is read only inside the Status callback.
        /// </summary>
        public static readonly DependencyProperty ShowErrorMessageProperty =
            DependencyProperty.Register(nameof(ShowErrorMessage), typeof(bool), typeof(QbSyncStatusControl),
                new PropertyMetadata(false, null));
        public QbSyncStatusControl()
        {
            InitializeComponent();

            // All three elements start hidden to match NotSynced, because that default value never
            // triggers the Status callback.
            SyncedIcon.Visibility = Visibility.Hidden;
            BrokenRecordIcon.Visibility = Visibility.Hidden;
            PanelErrorMessage.Visibility = Visibility.Hidden;
        }

        public EntitySyncStatus Status
        {
            get => (EntitySyncStatus)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }

        public DateTime? LastSyncDate
        {
            get => (DateTime?)GetValue(LastSyncDateProperty);
            set => SetValue(LastSyncDateProperty, value);
        }

        public double Size
        {
            get => (double)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public bool ShowErrorMessage
        {
            get => (bool)GetValue(ShowErrorMessageProperty);
            set => SetValue(ShowErrorMessageProperty, value);
        }
        /// <summary>
        /// Only the two icons follow Size; the error text gets its size through XAML bindings.
        /// </summary>
        private static void SizePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is QbSyncStatusControl control)
            {
                // The same value goes to height and width, keeping both icons square; for example,
                // Size 16 makes each icon 16 by 16.
                var size = (double)e.NewValue;
                control.SyncedIcon.Height = size;
                control.SyncedIcon.Width = size;
                control.BrokenRecordIcon.Height = size;
                control.BrokenRecordIcon.Width = size;
            }
        }

        /// <summary>
        /// Each status sets all three elements, except BrokenSyncDueToError, which leaves the error
        /// panel hidden, as it already is, when ShowErrorMessage is false.
        /// </summary>
        private static void StatusPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is QbSyncStatusControl control)
            {
                var status = (EntitySyncStatus)e.NewValue;

                // These are separate checks rather than else-if, but only one can match. A status
                // outside these four leaves every element as it was.
                if (status == EntitySyncStatus.NotSynced)
                {
                    control.SyncedIcon.Visibility = Visibility.Hidden;
                    control.PanelErrorMessage.Visibility = Visibility.Hidden;
                    control.BrokenRecordIcon.Visibility = Visibility.Hidden;
                }

                if (status == EntitySyncStatus.Synced)
                {
                    control.SyncedIcon.Visibility = Visibility.Visible;
                    control.PanelErrorMessage.Visibility = Visibility.Hidden;
                    control.BrokenRecordIcon.Visibility = Visibility.Hidden;
                }

                if (status == EntitySyncStatus.Broken)
                {
                    control.SyncedIcon.Visibility = Visibility.Hidden;
                    control.PanelErrorMessage.Visibility = Visibility.Hidden;
                    control.BrokenRecordIcon.Visibility = Visibility.Visible;
                    // Broken and BrokenSyncDueToError show the same icon and are told apart only
                    // by this tooltip text.
                    control.BrokenRecordIcon.ToolTip = "Broken Record";
                }

                // ShowErrorMessage is read only here, so changing it later has no effect until
                // Status changes again.
                if (status == EntitySyncStatus.BrokenSyncDueToError)
                {
                    control.SyncedIcon.Visibility = Visibility.Hidden;
                    control.BrokenRecordIcon.Visibility = Visibility.Visible;
                    // When ShowErrorMessage is true, the panel repeats this tooltip text, so both
                    // places say the same thing.
                    control.BrokenRecordIcon.ToolTip = "Deleted in QuickBooks";

                    if (control.ShowErrorMessage)
                    {
                        control.PanelErrorMessage.Visibility = Visibility.Visible;
                        control.TbxErrorMessage.Text = "Deleted in QuickBooks";
                    }
                }
            }
        }
        /// <summary>
        /// A null date keeps the previous tooltip rather than clearing it.
        /// </summary>
        private static void LastSyncDatePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is QbSyncStatusControl control)
            {
                // Unboxing a null NewValue to DateTime? gives a value without HasValue, so a
                // cleared date takes the skip path below.
                var date = (DateTime?)e.NewValue;

                if (date.HasValue)
                {
                    // Example: 2 PM on 5 March 2024 shows as "Synced: 03/05/2024 02:00 PM".
                    control.SyncedIcon.ToolTip = $"Synced: {date:MM/dd/yyyy hh:mm tt}";
                }
            }
        }
    }
}

/*
 * Connects a DevExpress scheduler to ShipOrderScheduleListViewModel. Once the control has loaded,
 * it watches the scheduler's SelectedAppointments collection and, on each change, passes the
 * underlying appointment models to the view model. A click on the text block named by
 * SelectAllName selects every appointment that starts within that day: holding Ctrl adds them to
 * the current selection, and without Ctrl they replace it. Switching between list and scheduler
 * layouts, or changing the active view, clears the selection first. The all-day area is resized to
 * fill the scheduler each time the scheduler loads or changes size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling;
using OMS.Models.Schedule.Shipping;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.ShipOrders.ScheduleList;
using ViewBase = DevExpress.Xpf.Scheduling.ViewBase;

namespace OMS.UserControls.Ship
{
    public partial class ShipOrderScheduleListControl : BaseChildControl
    {
        /// <summary>
        /// The name a clicked TextBlock must carry for Scheduler_OnPreviewMouseDown to treat the
        /// click as select-all-for-the-day; it has to match the name given to that element.
        /// </summary>
        private const string SelectAllName = "xSelectAll";

        public ShipOrderScheduleListControl()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A weak subscription through CollectionChangedEventManager keeps the scheduler's
            // collection from holding a strong reference to this control.
            CollectionChangedEventManager.AddHandler(scheduler.SelectedAppointments, OnSchedulerControlSelectionChanged);
        }

        private void OnSchedulerControlSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var collection = sender as IEnumerable<AppointmentItem>;
            var viewModel = DataContext as ShipOrderScheduleListViewModel;

            // The sender is expected to be the SelectedAppointments collection. If it is not an
            // AppointmentItem sequence, or the DataContext is not the schedule view model, the
            // change is ignored.
            if (collection == null || viewModel == null)
            {
                return;
            }

            // Each item is cast to SourceObjectContainer to reach its data object, and items with
            // no source object are left out of the list sent to the view model.
            var selectedAppointments = collection
                .Where(x => ((SourceObjectContainer)x).SourceObject != null)
                .Select(x =>
                    ((SourceObjectContainer)x).SourceObject as ShipOrderScheduleListAppointmentModel)
                .ToList();

            viewModel.SetSelectedAppointments(selectedAppointments);
        }

        private void Scheduler_OnLoaded(object sender, RoutedEventArgs e)
        {
            AdjustAllDayAreaHeight();
        }

        private void Scheduler_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustAllDayAreaHeight();
        }

        private void AdjustAllDayAreaHeight()
        {
            if (scheduler == null || weekView == null)
            {
                return;
            }

            var schedulerActualHeight = scheduler.ActualHeight;
            // The minimum all-day height is the scheduler's actual height minus a fixed 72. For
            // example, a scheduler 600 high gives 528.
            weekView.AllDayAreaMinHeight = schedulerActualHeight - 72;
        }

        private void BtnListContentViewType_OnClick(object sender, RoutedEventArgs e)
        {
            // Clearing the selection before the layout toggle keeps a selection made in one layout
            // from carrying over into the other.
            scheduler.SelectedAppointments.Clear();

            if (DataContext is ShipOrderScheduleListViewModel viewModel)
            {
                // List switches to Scheduler, and any other value switches to List.
                viewModel.SelectedListContentViewType = viewModel.SelectedListContentViewType == ListContentViewType.List
                    ? ListContentViewType.Scheduler
                    : ListContentViewType.List;
            }
        }

        private void Scheduler_OnActiveViewChanged(object sender, ValueChangedEventArgs<ViewBase> e)
        {
            scheduler.SelectedAppointments.Clear();
        }

        private void Scheduler_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the bubbling left-button press as handled stops handlers further up from
            // reacting to it.
            e.Handled = true;
        }

        private void Scheduler_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press on the select-all TextBlock goes on from here; every other press keeps
            // the scheduler's normal handling.
            if (e.OriginalSource is TextBlock tb == false || tb.Name != SelectAllName)
            {
                return;
            }

            // Marked handled so the scheduler's own mouse handling does not also act on this
            // press.
            e.Handled = true;

            var scheduler = ((DependencyObject)e.OriginalSource).FindParent<SchedulerControl>();

            if (scheduler == null)
            {
                return;
            }

            // Hit info at the press point tells which part of the view was hit and which interval
            // it belongs to.
            var hitInfo = scheduler.CalcHitInfo(e.GetPosition(scheduler));

            if (hitInfo == null)
            {
                return;
            }

            if (hitInfo.HitTestType is SchedulerHitTestType.AppointmentContent or SchedulerHitTestType.ViewColumnHeader)
            {
                var start = hitInfo.ViewModel.Interval.Start;
                // Appointments are chosen by start time in a half-open one-day window. For
                // example, an interval starting at 00:00 on the 5th picks appointments starting
                // from then up to, but not including, 00:00 on the 6th.
                var end = start.AddDays(1);

                var appointments = scheduler.AppointmentItems
                    .Where(a => a.Start >= start && a.Start < end)
                    .ToList();

                // With neither Ctrl key held, the day's appointments replace the current
                // selection; with either Ctrl key held, they are added to it.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) == false && Keyboard.IsKeyDown(Key.RightCtrl) == false)
                {
                    scheduler.SelectedAppointments.Clear();
                }

                foreach (var appointment in appointments)
                {
                    // The Contains check keeps an appointment that is already selected from being
                    // added a second time when the selection is extended.
                    if (scheduler.SelectedAppointments.Contains(appointment) == false)
                    {
                        scheduler.SelectedAppointments.Add(appointment);
                    }
                }
            }
        }

        private void ClearButton_OnClick(object sender, RoutedEventArgs e)
        {
            CarrierComboBox.SearchQuery = null;
        }
    }
}

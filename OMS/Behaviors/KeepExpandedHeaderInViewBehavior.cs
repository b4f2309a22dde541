/*
 * Scrolls the customer group list so that the top slice of the expanded group stays on screen. The
 * bound group list view model raises a group-expanded notification, and the handler finds the
 * expanded item and queues a scroll for after layout. The scroll target is the top of that item's
 * container, at most 56 units tall. Setting Groups moves the subscription from the old list to the
 * new one, and detaching the behavior drops it.
 */
using System;
using System.Linq;
using Microsoft.Xaml.Behaviors;
using OMS.ViewModels.Bill.Edit.CustomerSales;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace OMS.Behaviors;

/// <summary>
/// Keeps the currently expanded customer group header slice visible inside the items viewport.
/// </summary>
public class KeepExpandedHeaderInViewBehavior : Behavior<ItemsControl>
{
    public static readonly DependencyProperty GroupsProperty = DependencyProperty.Register(
        nameof(Groups),
        typeof(BillCustomerSaleGroupListViewModel),
        typeof(KeepExpandedHeaderInViewBehavior),
        new PropertyMetadata(null, OnGroupsChanged));

    /// <summary>
    /// Height of the strip at the top of a group container that is scrolled into view, measured in
    /// device-independent units.
    /// </summary>
    private const double HeaderSliceHeight = 56;

    public BillCustomerSaleGroupListViewModel Groups
    {
        get => (BillCustomerSaleGroupListViewModel)GetValue(GroupsProperty);
        set => SetValue(GroupsProperty, value);
    }

    protected override void OnDetaching()
    {
        Unsubscribe(Groups);

        base.OnDetaching();
    }

    /// <summary>
    /// Runs on every change of Groups, including the first binding and a change to null; both casts
    /// tolerate null.
    /// </summary>
    private static void OnGroupsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not KeepExpandedHeaderInViewBehavior behavior)
            return;

        behavior.Unsubscribe(e.OldValue as BillCustomerSaleGroupListViewModel);
        behavior.Subscribe(e.NewValue as BillCustomerSaleGroupListViewModel);
    }

    private void Subscribe(BillCustomerSaleGroupListViewModel? groups)
    {
        // Removes the handler before adding it, so subscribing the same list again leaves a single
        // registration.
        groups?.GroupExpanded.Remove(OnGroupExpanded);
        groups?.GroupExpanded.Add(OnGroupExpanded);
    }

    private void Unsubscribe(BillCustomerSaleGroupListViewModel? groups)
    {
        groups?.GroupExpanded.Remove(OnGroupExpanded);
    }

    private void OnGroupExpanded(object sender, EventArgs e)
    {
        // The event's sender is ignored. Only the first item with IsExpanded true is used.
        var group = Groups?.Items?.FirstOrDefault(x => x?.IsExpanded == true);

        if (group is null || AssociatedObject is null)
            return;

        // Loaded priority runs after layout, so the expanded container already has its new
        // ActualHeight when it is measured.
        AssociatedObject.Dispatcher.BeginInvoke(() => BringHeaderIntoView(group), DispatcherPriority.Loaded);
    }

    private void BringHeaderIntoView(BillCustomerSaleGroupItemViewModel group)
    {
        if (AssociatedObject?.ItemContainerGenerator.ContainerFromItem(group) is not FrameworkElement container)
            return;

        // Worked example: a container 200 high gives a 56 high rect, and one 30 high gives 30.
        var visibleHeight = Math.Min(container.ActualHeight, HeaderSliceHeight);

        // A container with zero height has not been laid out or is collapsed, so there is nothing
        // to scroll to.
        if (visibleHeight <= 0)
            return;

        container.BringIntoView(new Rect(0, 0, container.ActualWidth, visibleHeight));
    }
}

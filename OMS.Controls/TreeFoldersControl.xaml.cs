/*
 * Hosts a folder tree that shows Items and reports the folder the user picks through SelectedItem,
 * which binds two-way by default, so a bound view model gets the pick without setting Mode.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.ViewModels.Core.Folders;

namespace OMS.Controls;

public partial class TreeFoldersControl : UserControl
{
    public TreeFoldersControl()
    {
        InitializeComponent();
    }

    #region Dependency Properties

    /// <summary>
    /// Registered without metadata, so it defaults to null and has no change callback.
    /// </summary>
    public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
        nameof(Items), typeof(IList<ITreeFoldersViewModel>), typeof(TreeFoldersControl));

    public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
        nameof(SelectedItem), typeof(ITreeFoldersViewModel), typeof(TreeFoldersControl),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    #endregion Dependency Properties
    #region Properties

    public IList<ITreeFoldersViewModel> Items
    {
        get => (IList<ITreeFoldersViewModel>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    public ITreeFoldersViewModel SelectedItem
    {
        get => (ITreeFoldersViewModel)GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    #endregion Properties

    /// <summary>
    /// The folder picked in the tree is handed back through SelectedItem.
    /// </summary>
    private void TreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        // A cleared selection, or a node that is not an ITreeFoldersViewModel, sets SelectedItem
        // to null.
        SelectedItem = e.NewValue as ITreeFoldersViewModel;
    }

    private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Every double-click is marked handled, so later handlers that skip handled events never
        // act on it.
        e.Handled = true;
    }
}

/*
 * Hosts a detail panel that opens and closes through the ShowPanel property and works with an
 * IDetailedPanelViewModel found in its DataContext. Opening can create the content lazily from
 * InitContentTypeOnFirstShow, moves focus into the panel and raises ShowPanelChangedEvent.
 * Choosing a SelectedModel while the panel is open asks the view model to show it. The panel
 * closes from the close button, from Escape, from Enter when CloseByEnter is set and the save
 * command can run, or from the view model's ClosePopup event. Only the button and Escape paths
 * notify the view model back through OnClosePopup, and clicking the title copies it when
 * IsQuickViewPanel is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.View.Core.Controls;
using OMS.Shared.Common.Weak;
using OMS.Core.Base.Events;
using OMS.ViewModels.Core.Base.Interfaces;

namespace OMS.Controls
{
    /// <summary>
    /// Interaction logic for TemplateDetailedPanelControl.xaml
    /// </summary>
    public partial class TemplateDetailedPanelControl : UserControl, ITemplateDetailedPanelControl
    {
        #region Свойства

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title),
            typeof(object),
            typeof(TemplateDetailedPanelControl));

        public static readonly DependencyProperty AdditionalTitleTemplateProperty =
            DependencyProperty.Register(nameof(AdditionalTitleTemplate),
            typeof(DataTemplate),
            typeof(TemplateDetailedPanelControl));

        public static readonly DependencyProperty TitleObjectNameProperty =
            DependencyProperty.Register(nameof(TitleObjectName),
                typeof(object),
                typeof(TemplateDetailedPanelControl));

        public static readonly DependencyProperty ShowPanelProperty =
            DependencyProperty.Register(nameof(ShowPanel),
            typeof(bool),
            typeof(TemplateDetailedPanelControl),
            new UIPropertyMetadata(false, OnShowPanelChanged));

        public static readonly DependencyProperty SelectedModelProperty =
            DependencyProperty.Register(nameof(SelectedModel),
            typeof(object),
            typeof(TemplateDetailedPanelControl),
            new UIPropertyMetadata(null, OnSelectedModelChanged));

        public static readonly DependencyProperty IsQuickViewPanelProperty =
            DependencyProperty.Register(nameof(IsQuickViewPanel),
            typeof(bool),
            typeof(TemplateDetailedPanelControl),
            new UIPropertyMetadata(false, null));

        public static readonly DependencyProperty CloseByEnterProperty =
            DependencyProperty.Register(nameof(CloseByEnter),
            typeof(bool),
            typeof(TemplateDetailedPanelControl),
            new UIPropertyMetadata(false, null));

        /// <summary>
        /// Raised on each ShowPanel change, for closing as well as opening, with the new value as
        /// its argument.
        /// </summary>
        public FastSmartWeakEvent<EventHandler<GenericEventArgs<bool>>> ShowPanelChangedEvent { get; } =
            new FastSmartWeakEvent<EventHandler<GenericEventArgs<bool>>>();
        
        /// <summary>
        /// Type created with its parameterless constructor the first time the panel opens with no
        /// Content; later opens reuse that content.
        /// </summary>
        public Type? InitContentTypeOnFirstShow { get; set; }

        /// <summary>
        /// Explicit interface member that forwards to the UserControl's own Content.
        /// </summary>
        object ITemplateDetailedPanelControl.Content
        {
            get => Content;
            set => Content = value;
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public DataTemplate AdditionalTitleTemplate
        {
            get { return (DataTemplate)GetValue(AdditionalTitleTemplateProperty); }
            set { SetValue(AdditionalTitleTemplateProperty, value); }
        }

        public object TitleObjectName
        {
            get { return GetValue(TitleObjectNameProperty); }
            set { SetValue(TitleObjectNameProperty, value); }
        }

        public bool ShowPanel
        {
            get { return (bool)GetValue(ShowPanelProperty); }
            set { SetValue(ShowPanelProperty, value); }
        }

        public object SelectedModel
        {
            get { return GetValue(SelectedModelProperty); }
            set { SetValue(SelectedModelProperty, value); }
        }

        public bool IsQuickViewPanel
        {
            get { return (bool)GetValue(IsQuickViewPanelProperty); }
            set { SetValue(IsQuickViewPanelProperty, value); }
        }

        public bool CloseByEnter
        {
            get { return (bool)GetValue(CloseByEnterProperty); }
            set { SetValue(CloseByEnterProperty, value); }
        }

        #endregion

        public TemplateDetailedPanelControl()
        {
            InitializeComponent();

            DataContextChanged += TemplateDetailedPanelControl_DataContextChanged;
            PreviewKeyDown += TemplateDetailedPanelControl_PreviewKeyDown;

        }

        private static void OnShowPanelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not TemplateDetailedPanelControl control)
            {
                return;
            }

            // Content is created only while it is still null, so this runs once unless Content is
            // cleared again.
            if (control.ShowPanel && control.Content == null && control.InitContentTypeOnFirstShow != null)
            {
                control.Content = Activator.CreateInstance(control.InitContentTypeOnFirstShow);
            }

            if (control.ShowPanel)
            {
                // Focus is moved into the panel so that the PreviewKeyDown handler receives Escape
                // and Enter.
                control.Focus();
            }
            control.ShowPanelChangedEvent?.Raise(d, new GenericEventArgs<bool>(control.ShowPanel));
        }

        private static void OnSelectedModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not TemplateDetailedPanelControl control)
            {
                return;
            }

            // A model chosen while the panel is hidden is not passed on, and opening the panel
            // later does not call Show for it.
            if (control.ShowPanel && control.SelectedModel != null)
            {
                (control.DataContext as IDetailedPanelViewModel)?.Show(control.SelectedModel);
                control.Focus();
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            ClosePopup();
        }

        private void TitleMouseUp_OnClick(object sender, RoutedEventArgs e)
        {
            // Copying on a title click applies only to quick-view panels.
            if (IsQuickViewPanel)
            {
                CopyTitle();
            }
        }

        private void TemplateDetailedPanelControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                ClosePopup();
            }

            // Enter is always consumed here when CloseByEnter is set, even if saving is not
            // possible. The panel closes only after the save command has run, and it closes by
            // setting ShowPanel directly, so the view model's OnClosePopup is not called.
            if (e.Key == Key.Enter && CloseByEnter)
            {
                e.Handled = true;
                if ((DataContext as IDetailedPanelViewModel)?.SaveCommand?.CanExecute() == true)
                {
                    (DataContext as IDetailedPanelViewModel)?.SaveCommand?.Execute();
                    ShowPanel = false;
                }
            }
        }

        private void TemplateDetailedPanelControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((DataContext as IDetailedPanelViewModel) is {} context)
            {
                // Removing before adding keeps a single subscription if the same view model is
                // assigned again.
                context.ClosePopup.Remove(OnClosePopup);
                context.ClosePopup.Add(OnClosePopup);
            }
        }

        /// <summary>
        /// A close requested by the view model only hides the panel and does not call the view
        /// model's OnClosePopup back.
        /// </summary>
        private void OnClosePopup(object? sender, EventArgs eventArgs)
        {
            if (ShowPanel)
            {
                ShowPanel = false;
            }
        }

        /// <summary>
        /// Hides the panel first, which raises ShowPanelChangedEvent, then tells the view model;
        /// the close button and Escape both come through here.
        /// </summary>
        public void ClosePopup()
        {
            ShowPanel = false;
            (DataContext as IDetailedPanelViewModel)?.OnClosePopup();
        }

        /// <summary>
        /// The title is passed as text through ToString; nothing happens while Title is null.
        /// </summary>
        public void CopyTitle()
        {
            if (Title is { } title)
            {
                (DataContext as IDetailedPanelViewModel)?.CopyTitle(title.ToString());
            }
        }
    }
}

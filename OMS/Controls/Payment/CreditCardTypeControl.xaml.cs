/*
 * Shows the credit card types as a selectable list and exposes the chosen one through the bindable
 * SelectedCreditCardType property. The constructor fills the list from the CreditCardTypes enum,
 * sorted by OrderAttribute, and leaves out Unk and TarjetasRegionales. Selection can come from the
 * property, from mouse down on an item, from keyboard focus landing on an item container, or from
 * Tab, which steps through the items and wraps around. Each path ends in the property setter,
 * which keeps every item's Selected flag matching the chosen type. Enter runs AcceptCommand and
 * then raises AcceptButtonPressed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Weak;

namespace OMS.Controls.Payment
{
    /// <summary>
    /// Interaction logic for CreditCardTypeControl.xaml
    /// </summary>
    public partial class CreditCardTypeControl
    {
        #region Fields
        public static readonly DependencyProperty AcceptCommandProperty =
            DependencyProperty.Register("AcceptCommand", typeof(ICommand), typeof(CreditCardTypeControl), new PropertyMetadata(default(ICommand)));

        /// <summary>
        /// Registered as an attached property, with a change callback that sends values set through
        /// bindings back into the CLR setter.
        /// </summary>
        public static readonly DependencyProperty SelectedCreditCardTypeProperty =
            DependencyProperty.RegisterAttached("SelectedCreditCardType", typeof(CreditCardTypes?), typeof(CreditCardTypeControl), new UIPropertyMetadata(null, OnSelectedCreditCardTypeChanged));

        /// <summary>
        /// Registered as attached with a default of false; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty IsPosProperty =
            DependencyProperty.RegisterAttached("IsPos", typeof(bool), typeof(CreditCardTypeControl), new UIPropertyMetadata(false));

        #endregion Fields

        #region Constructors

        public CreditCardTypeControl()
            : base()
        {
            this.InitializeComponent();

            // Sorts by each value's OrderAttribute; a value without the attribute gives a null
            // key. OrderBy is stable, so equal keys keep their enum declaration order.
            var cardTypes = Enum.GetValues(typeof(CreditCardTypes)).Cast<CreditCardTypes>().OrderBy(x =>
                                                                                                    {
                                                                                                        var orderAttribute =
                                                                                                            AttributeHelper.GetAttributes<OrderAttribute>(x);

                                                                                                        return orderAttribute?.Order;
                                                                                                    })
                           .ToList();

            foreach (var cardType in cardTypes)
                switch (cardType)
                {
                    case CreditCardTypes.Unk:
                    case CreditCardTypes.TarjetasRegionales:
                        continue;
                    default:
                        this.CardTypesControl.Items.Add(new CreditCardTypeItemViewModel(this)
                        {
                            CreditCardType = cardType,
                            Selected = false
                        });

                        break;
                }

            // Runs the setter so every item's Selected flag is cleared and the property starts out
            // holding no card type.
            this.SelectedCreditCardType = null;
            this.CardTypesControl.Loaded += OnLoaded;
            this.CardTypesControl.KeyDown += OnCardTypesControlKeyDown;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Raised only from the Enter key path, after AcceptCommand has actually executed.
        /// </summary>
        public FastSmartWeakEvent<EventHandler<EventArgs>> AcceptButtonPressed { get; } = new FastSmartWeakEvent<EventHandler<EventArgs>>();

        #endregion Events

        #region Public Properties

        public ICommand AcceptCommand
        {
            get => (ICommand)GetValue(AcceptCommandProperty);
            set => SetValue(AcceptCommandProperty, value);
        }

        public CreditCardTypes? SelectedCreditCardType
        {
            get => (CreditCardTypes?)GetValue(SelectedCreditCardTypeProperty);
            // Item flags are updated before SetValue. WPF bindings call SetValue directly and skip
            // this setter, which is why OnSelectedCreditCardTypeChanged calls it again.
            set
            {
                foreach (CreditCardTypeItemViewModel item in this.CardTypesControl.Items)
                    item.Selected = item.CreditCardType == value;

                this.SetValue(SelectedCreditCardTypeProperty, value);
            }
        }

        public bool IsPos
        {
            get => (bool)GetValue(IsPosProperty);
            set => SetValue(IsPosProperty, value);
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Tab is taken over so that it cycles through the card types instead of moving focus out
        /// of the list.
        /// </summary>
        private void OnCardTypesControlKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                e.Handled = true;
                // Wraps to the start: with 5 items and SelectedIndex 4, the test 4 > 4 fails and
                // the index becomes 0; with nothing selected (-1), 4 > -1 holds and the index
                // becomes 0.
                this.CardTypesControl.SelectedIndex = this.CardTypesControl.Items.Count - 1 > this.CardTypesControl.SelectedIndex ? this.CardTypesControl.SelectedIndex + 1 : 0;
                this.SelectedCreditCardType = (this.CardTypesControl.SelectedItem as CreditCardTypeItemViewModel)?.CreditCardType;
            }
            else if (e.Key == Key.Enter)
            {
                e.Handled = true;
                // Enter is marked handled even when the command is missing or cannot execute, so
                // the key never reaches other handlers.
                if (this.AcceptCommand != null && this.AcceptCommand.CanExecute(null))
                {
                    this.AcceptCommand.Execute(null);
                    this.AcceptButtonPressed?.Raise(sender, EventArgs.Empty);
                }
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // The item containers may not exist yet at Loaded, so hooking them waits for the
            // generator's status to change.
            this.CardTypesControl.ItemContainerGenerator.StatusChanged += ItemContainerGeneratorOnStatusChanged;
        }

        private void ItemContainerGeneratorOnStatusChanged(object sender, EventArgs eventArgs)
        {
            if (this.CardTypesControl.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                // Unsubscribes after the first time containers are generated, so the per-container
                // handlers are attached only once per subscription.
                this.CardTypesControl.ItemContainerGenerator.StatusChanged -= ItemContainerGeneratorOnStatusChanged;

                foreach (object o in this.CardTypesControl.Items)
                {
                    var container = this.CardTypesControl.ItemContainerGenerator.ContainerFromItem(o) as ListBoxItem;
                    container.GotFocus += ContainerOnGotFocus;
                    container.RequestBringIntoView += OnRequestBringIntoView;
                }
            }
        }

        /// <summary>
        /// Marking the request handled stops the list from scrolling when an item container takes
        /// focus.
        /// </summary>
        private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs requestBringIntoViewEventArgs)
        {
            requestBringIntoViewEventArgs.Handled = true;
        }

        /// <summary>
        /// Focus moving onto an item, by Tab or by click, also selects it, so the list selection
        /// and SelectedCreditCardType stay in step.
        /// </summary>
        private void ContainerOnGotFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            if (sender is Control container && container.DataContext is CreditCardTypeItemViewModel creditCardTypeItemViewModel)
            {
                this.CardTypesControl.SelectedItem = creditCardTypeItemViewModel;
                this.SelectedCreditCardType        = creditCardTypeItemViewModel.CreditCardType;
            }
        }

        /// <summary>
        /// Calling the setter with the value the property already holds does not fire this callback
        /// again, so the loop stops after one pass.
        /// </summary>
        private static void OnSelectedCreditCardTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreditCardTypeControl control) control.SelectedCreditCardType = e.NewValue as CreditCardTypes?;
        }

        #endregion Private Methods

        #region Nested Types

        /// <summary>
        /// One row of the card type list. Selected is written only by the control's
        /// SelectedCreditCardType setter, and both properties use plain backing fields.
        /// </summary>
        public class CreditCardTypeItemViewModel : NotificationObject
        {
            #region Fields

            private bool _selected;
            private CreditCardTypes _cardType;
            private CreditCardTypeControl _parentControl;

            #endregion Fields

            #region Constructors

            public CreditCardTypeItemViewModel(CreditCardTypeControl parent)
            {
                this._parentControl = parent;
            }

            #endregion Constructors

            #region Public Properties

            public bool Selected
            {
                get => _selected;
                set => _selected = value;
            }

            public CreditCardTypes CreditCardType
            {
                get => _cardType;
                set => _cardType = value;
            }

            #endregion Public Properties
        }

        #endregion Nested Types

        /// <summary>
        /// Ignored while the control is disabled; otherwise the clicked panel's DataContext item
        /// becomes the selected card type.
        /// </summary>
        private void EventTrigger_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsEnabled)
                return;

            if (sender is StackPanel st)
            {
                CreditCardTypeItemViewModel typeItem = (CreditCardTypeItemViewModel)st.DataContext;
                SelectedCreditCardType = typeItem.CreditCardType;
            }
        }
    }
}

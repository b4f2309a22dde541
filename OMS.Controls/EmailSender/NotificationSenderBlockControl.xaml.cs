/*
 * Declares a label-and-mode pair for the send-from choices and a user control that exposes a
 * notification sender block's settings as dependency properties. The three send-from options live
 * in a static list shared by every instance. The control registers its properties with defaults
 * and no change callbacks. It adds no logic of its own, so each value takes effect only through
 * whatever reads it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.Models.Shared.User;
using OMS.Resources;
using OMS.Shared.Common.Enums.Notification;
using OMS.ViewModels.Core.Warehouse.Models;

namespace OMS.Controls.EmailSender
{
    /// <summary>
    /// An immutable pair of a send-from mode and its display label; both are fixed in the
    /// constructor.
    /// </summary>
    public sealed class SendFromModeOption
    {
        public SendFromModeOption(OutgoingEmailSendFromMode mode, string label)
        {
            Mode = mode;
            Label = label;
        }

        public OutgoingEmailSendFromMode Mode { get; }
        public string Label { get; }
    }

    public partial class NotificationSenderBlockControl : UserControl
    {
        /// <summary>
        /// Built once, when the type is first initialised, so the labels are read from the
        /// resources a single time and later changes there do not reach this list. It holds one
        /// entry for each of the three modes, in this order.
        /// </summary>
        public static readonly IReadOnlyList<SendFromModeOption> ModeOptions = new List<SendFromModeOption>
        {
            new SendFromModeOption(OutgoingEmailSendFromMode.UseOutgoingEmailDefault, Dictionary.l_useOutgoingEmailDefault),
            new SendFromModeOption(OutgoingEmailSendFromMode.CompanyMailbox, Dictionary.l_companyDefault),
            new SendFromModeOption(OutgoingEmailSendFromMode.User, Dictionary.l_specificUser)
        };

        /// <summary>
        /// Defaults to null; with no change callback, assigning a block runs no code in this class.
        /// </summary>
        public static readonly DependencyProperty BlockProperty =
            DependencyProperty.Register(nameof(Block), typeof(NotificationSenderBlockModel), typeof(NotificationSenderBlockControl),
                new PropertyMetadata(null));

        /// <summary>
        /// A separate property from the one on EmailSenderPickerControl; it only stores the value
        /// and does not filter it.
        /// </summary>
        public static readonly DependencyProperty AvailableMailboxesProperty =
            DependencyProperty.Register(nameof(AvailableMailboxes), typeof(IEnumerable<ISenderMailboxOption>), typeof(NotificationSenderBlockControl),
                new PropertyMetadata(null));

        /// <summary>
        /// The only property here whose default is not null: Bcc is shown unless this is set to
        /// false.
        /// </summary>
        public static readonly DependencyProperty ShowBccProperty =
            DependencyProperty.Register(nameof(ShowBcc), typeof(bool), typeof(NotificationSenderBlockControl),
                new PropertyMetadata(true));

        public static readonly DependencyProperty HelperTextProperty =
            DependencyProperty.Register(nameof(HelperText), typeof(string), typeof(NotificationSenderBlockControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Defaults to null; this class never runs the command itself.
        /// </summary>
        public static readonly DependencyProperty EditInOutgoingEmailsCommandProperty =
            DependencyProperty.Register(nameof(EditInOutgoingEmailsCommand), typeof(ICommand), typeof(NotificationSenderBlockControl),
                new PropertyMetadata(null));

        public NotificationSenderBlockControl()
        {
            InitializeComponent();
        }

        public NotificationSenderBlockModel Block
        {
            get => (NotificationSenderBlockModel) GetValue(BlockProperty);
            set => SetValue(BlockProperty, value);
        }

        public IEnumerable<ISenderMailboxOption> AvailableMailboxes
        {
            get => (IEnumerable<ISenderMailboxOption>) GetValue(AvailableMailboxesProperty);
            set => SetValue(AvailableMailboxesProperty, value);
        }

        public bool ShowBcc
        {
            get => (bool) GetValue(ShowBccProperty);
            set => SetValue(ShowBccProperty, value);
        }

        public string HelperText
        {
            get => (string) GetValue(HelperTextProperty);
            set => SetValue(HelperTextProperty, value);
        }

        public ICommand EditInOutgoingEmailsCommand
        {
            get => (ICommand) GetValue(EditInOutgoingEmailsCommandProperty);
            set => SetValue(EditInOutgoingEmailsCommandProperty, value);
        }
    }
}

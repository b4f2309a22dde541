/*
 * A sender picker that keeps two bindable selections in step: a nullable user id and the matching
 * mailbox option. AvailableMailboxes feeds DisplayedMailboxes, which explicit mode narrows to
 * mailboxes that have a user id. Writing the id looks up the first displayed option with that
 * UserId. Writing the option copies its UserId back to the id. Each side checks for an equal value
 * before setting, which stops the two callbacks from calling each other forever. Outside explicit
 * mode, a cleared option falls back to the first available entry without a user id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using OMS.Models.Shared.User;

namespace OMS.Controls.EmailSender
{
    public partial class EmailSenderPickerControl : UserControl
    {
        /// <summary>
        /// A new list rebuilds the displayed list, then the current id is looked up again, since
        /// the old option object may not be in it.
        /// </summary>
        public static readonly DependencyProperty AvailableMailboxesProperty =
            DependencyProperty.Register(nameof(AvailableMailboxes), typeof(IEnumerable<ISenderMailboxOption>), typeof(EmailSenderPickerControl),
                new PropertyMetadata(null, OnAvailableMailboxesChanged));

        /// <summary>
        /// Read-only from outside; only RefreshDisplayedMailboxes writes it, through the private
        /// setter.
        /// </summary>
        private static readonly DependencyPropertyKey DisplayedMailboxesPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(DisplayedMailboxes), typeof(IEnumerable<ISenderMailboxOption>), typeof(EmailSenderPickerControl),
                new PropertyMetadata(null));

        // Total visible list: full company list, or (in explicit mode) only user-owned mailboxes.
        public static readonly DependencyProperty DisplayedMailboxesProperty = DisplayedMailboxesPropertyKey.DependencyProperty;

        /// <summary>
        /// A null id matches the first displayed entry whose UserId is null. In explicit mode that
        /// entry is filtered out, so there is no match.
        /// </summary>
        public static readonly DependencyProperty SelectedSenderUserIdProperty =
            DependencyProperty.Register(nameof(SelectedSenderUserId), typeof(long?), typeof(EmailSenderPickerControl),
                new FrameworkPropertyMetadata(null, OnSelectedSenderUserIdChanged) { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty SelectedMailboxProperty =
            DependencyProperty.Register(nameof(SelectedMailbox), typeof(ISenderMailboxOption), typeof(EmailSenderPickerControl),
                new FrameworkPropertyMetadata(null, OnSelectedMailboxChanged) { BindsTwoWayByDefault = true });

        /// <summary>
        /// A mode change rebuilds the displayed list only; it does not look up the selection again.
        /// </summary>
        public static readonly DependencyProperty IsExplicitSenderModeProperty =
            DependencyProperty.Register(nameof(IsExplicitSenderMode), typeof(bool), typeof(EmailSenderPickerControl),
                new PropertyMetadata(false, OnIsExplicitSenderModeChanged));

        public EmailSenderPickerControl()
        {
            InitializeComponent();
        }

        public IEnumerable<ISenderMailboxOption> AvailableMailboxes
        {
            get => (IEnumerable<ISenderMailboxOption>) GetValue(AvailableMailboxesProperty);
            set => SetValue(AvailableMailboxesProperty, value);
        }

        public IEnumerable<ISenderMailboxOption> DisplayedMailboxes
        {
            get => (IEnumerable<ISenderMailboxOption>) GetValue(DisplayedMailboxesProperty);
            private set => SetValue(DisplayedMailboxesPropertyKey, value);
        }

        public long? SelectedSenderUserId
        {
            get => (long?) GetValue(SelectedSenderUserIdProperty);
            set => SetValue(SelectedSenderUserIdProperty, value);
        }

        public ISenderMailboxOption SelectedMailbox
        {
            get => (ISenderMailboxOption) GetValue(SelectedMailboxProperty);
            set => SetValue(SelectedMailboxProperty, value);
        }

        public bool IsExplicitSenderMode
        {
            get => (bool) GetValue(IsExplicitSenderModeProperty);
            set => SetValue(IsExplicitSenderModeProperty, value);
        }

        // id -> option, external writes are resolved through DisplayedMailboxes.
        private static void OnSelectedSenderUserIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ResolveSelectedMailbox((EmailSenderPickerControl) d, (long?) e.NewValue);
        }

        private static void OnAvailableMailboxesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (EmailSenderPickerControl) d;
            RefreshDisplayedMailboxes(control);
            // resolve id again against the new list
            ResolveSelectedMailbox(control, control.SelectedSenderUserId);
        }

        private static void OnIsExplicitSenderModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RefreshDisplayedMailboxes((EmailSenderPickerControl) d);
        }

        private static void RefreshDisplayedMailboxes(EmailSenderPickerControl control)
        {
            // In explicit mode a new filtered list is built on each call. Otherwise the same
            // sequence is passed through. A null AvailableMailboxes gives a null displayed list
            // either way.
            control.DisplayedMailboxes = control.IsExplicitSenderMode
                ? control.AvailableMailboxes?.Where(m => m.UserId.HasValue).ToList()
                : control.AvailableMailboxes;
        }

        private static void ResolveSelectedMailbox(EmailSenderPickerControl control, long? userId)
        {
            // If several entries share a UserId, the first one wins. No match, or a null list,
            // gives null.
            var match = control.DisplayedMailboxes?.FirstOrDefault(m => m.UserId == userId);
            if (!ReferenceEquals(control.SelectedMailbox, match))
            {
                // This set runs OnSelectedMailboxChanged. For example, id 42 with no matching
                // entry outside explicit mode sets null here, the callback snaps to the company
                // default, and that in turn writes the id back as null.
                control.SelectedMailbox = match;
            }
        }

        // option -> id, keeps external binding in sync.
        private static void OnSelectedMailboxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (EmailSenderPickerControl) d;
            var newMailbox = (ISenderMailboxOption) e.NewValue;

            // cleared outside explicit mode -> fall back to the company default when one is available
            if (newMailbox == null && !control.IsExplicitSenderMode && SnapBackToCompanyDefault(control))
            {
                return;
            }

            // Without this equality check, setting the id would look up the option again and reset
            // it, and the two callbacks would keep calling each other.
            if (control.SelectedSenderUserId != newMailbox?.UserId)
            {
                control.SelectedSenderUserId = newMailbox?.UserId;
            }
        }

        private static bool SnapBackToCompanyDefault(EmailSenderPickerControl control)
        {
            // Searches AvailableMailboxes, not DisplayedMailboxes; the caller only comes here
            // outside explicit mode, where the two are the same sequence.
            var companyDefault = control.AvailableMailboxes?.FirstOrDefault(m => m.UserId == null);
            if (companyDefault == null)
            {
                // With no company entry the caller goes on and writes a null id.
                return false;
            }

            control.SelectedMailbox = companyDefault;
            return true;
        }
    }
}

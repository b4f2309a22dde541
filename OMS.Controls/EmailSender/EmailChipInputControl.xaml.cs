/*
 * A text box adds email addresses as chips to a two-way bound collection and removes them again.
 * Each edit trims the text, checks it against a pattern, sets or clears NewEmailError and
 * re-evaluates whether the add command can run. Adding is refused, with an error, when the address
 * already appears in Emails or LinkedEmails, compared without regard to case.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MireDex.Client.Commands;
using OMS.Resources;

namespace OMS.Controls.EmailSender
{
    public partial class EmailChipInputControl : UserControl
    {
        /// <summary>
        /// Two-way by default, so a collection created in AddEmail while the property is null goes
        /// back to the bound source without the binding having to say so.
        /// </summary>
        public static readonly DependencyProperty EmailsProperty = DependencyProperty.Register(nameof(Emails), typeof(ObservableCollection<string>), typeof(EmailChipInputControl), new FrameworkPropertyMetadata(null) { BindsTwoWayByDefault = true });

        /// <summary>
        /// Used only when checking for duplicates, and never changed.
        /// </summary>
        public static readonly DependencyProperty LinkedEmailsProperty = DependencyProperty.Register(nameof(LinkedEmails), typeof(IEnumerable<string>), typeof(EmailChipInputControl), new PropertyMetadata(null));

        /// <summary>
        /// Registered read-only, so only this class can set the error text, while XAML can still
        /// bind to it.
        /// </summary>
        private static readonly DependencyPropertyKey NewEmailErrorPropertyKey = DependencyProperty.RegisterReadOnly(nameof(NewEmailError), typeof(string), typeof(EmailChipInputControl), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty NewEmailErrorProperty = NewEmailErrorPropertyKey.DependencyProperty;

        private readonly DelegateCommand<string> _removeEmailCommand;
        private readonly DelegateCommand _addEmailCommand;

        public EmailChipInputControl()
        {
            _removeEmailCommand = new DelegateCommand<string>(RemoveEmail);
            // The commands are built before InitializeComponent, so the command properties already
            // return them while the markup is being loaded.
            _addEmailCommand = new DelegateCommand(AddEmail, CanAddEmail);
            InitializeComponent();
        }

        public ObservableCollection<string> Emails
        {
            get => (ObservableCollection<string>)GetValue(EmailsProperty);
            set => SetValue(EmailsProperty, value);
        }

        public IEnumerable<string> LinkedEmails
        {
            get => (IEnumerable<string>)GetValue(LinkedEmailsProperty);
            set => SetValue(LinkedEmailsProperty, value);
        }

        public string NewEmailError
        {
            get => (string)GetValue(NewEmailErrorProperty);
            private set => SetValue(NewEmailErrorPropertyKey, value);
        }

        public ICommand RemoveEmailCommand => _removeEmailCommand;
        public ICommand AddEmailCommand => _addEmailCommand;

        private void OnNewEmailTextChanged(object sender, TextChangedEventArgs e)
        {
            var email = NewEmailBox?.Text?.Trim();
            // Empty or blank text shows no error; only non-empty text that fails the pattern does.
            // The command is told to re-query because its state depends on the text, which it does
            // not watch itself.
            NewEmailError = string.IsNullOrWhiteSpace(email) || IsValidEmail(email) ? null : Dictionary.v_invalidEmail;
            _addEmailCommand.RaiseCanExecuteChanged();
        }

        private bool CanAddEmail()
        {
            var email = NewEmailBox?.Text?.Trim();
            return !string.IsNullOrEmpty(email) && IsValidEmail(email);
        }

        private void AddEmail()
        {
            var email = NewEmailBox.Text.Trim();
            // Creates the collection on first use when none is bound.
            Emails ??= [];
            if (Emails.Any(e => e.Equals(email, StringComparison.OrdinalIgnoreCase)) ||
                LinkedEmails?.Any(e => e.Equals(email, StringComparison.OrdinalIgnoreCase)) == true)
            {
                NewEmailError = Dictionary.v_duplicatedEmail;
                return;
            }

            Emails.Add(email);
            // Clearing the text raises OnNewEmailTextChanged, which clears the error and disables
            // the add command.
            NewEmailBox.Text = string.Empty;
        }

        private void RemoveEmail(string email)
        {
            // Removes the first entry equal to the given string. Nothing happens when no
            // collection is set.
            Emails?.Remove(email);
        }

        private static bool IsValidEmail(string email)
        {
            return Regex.IsMatch(
                email,
                @"(?i)^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)+)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$");
        }
    }
}

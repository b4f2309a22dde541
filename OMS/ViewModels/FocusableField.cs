/*
 * Focus state of one input field that a view binds to. Assigning a FocusModel with Focus true asks
 * the view to focus the field, and Order is fixed at construction.
 */
using MireDex.Client.ViewModels;
using OMS.View.Core.Models;

namespace OMS.ViewModels
{
    public class FocusableField : NotificationObject
    {
        private bool _locked;
        private SetFocusModel _focusModel;

        public FocusableField(int order)
        {
            Order = order;
        }

        #region Properties

        public int Order { get; }

        public bool Locked
        {
            get
            {
                return _locked;
            }
            set => SetProperty(() => Locked, ref _locked, value);
        }

        public SetFocusModel FocusModel
        {
            get
            {
                return _focusModel;
            }

            set
            {
                _focusModel = value;
                RaisePropertyChanged(() => FocusModel);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Setting null first makes two changes, so the view is notified even when a focus model is
        /// already set.
        /// </summary>
        public void Focus()
        {
            FocusModel = null;
            FocusModel = new SetFocusModel { Focus = true };
        }

        public void FocusOut()
        {
            // Clears the backing field and raises the notification through the two-argument
            // overload instead of going through the setter.
            _focusModel = null;
            RaisePropertyChanged(() => FocusModel, false);
        }

        #endregion
    }
}

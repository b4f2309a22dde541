/*
 * Holds one column's state for a column picker: whether the user wants it shown (Show), whether
 * its row is offered at all (ShowRow, taken from ShowAction), and the visibility that results from
 * both. Map configures the item by writing fields directly and raising notifications, so it never
 * reaches the parent. A change through the Show setter calls the parent's Update, which raises
 * ColumnsChanged and saves every column. Refresh derives ShowRow, ShowVisibility,
 * ShowRowVisibility and IsVisible from the current state. CaptureDefaults records Show and Index
 * once, for RestoreDefaultOrder.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using System.Windows;
using OMS.Domain.Models;

namespace OMS.ViewModels.Core.ColumnPicker
{
    public class ColumnSelectorItemViewModel : NotificationObject
    {
		/// <summary>
		/// The user's choice. Map and SetShow force it to true when CanBeHidden is false.
		/// </summary>
		private bool _show;

        private bool _showRow;

		private Visibility _showVisibility;

        private Visibility _showRowVisibility;

        private bool _isVisible;

        private int? _index;

        /// <summary>
        /// Set by the first CaptureDefaults call, so later calls keep the first defaults.
        /// </summary>
        private bool _defaultsCaptured;

        /// <summary>
        /// Evaluated in Map and Refresh. A null action counts as true.
        /// </summary>
        protected Func<bool> ShowAction { get; set; }

        protected Func<string> GetDisplayNameAction { get; set; }

        public string ColumnKey { get; set; }
               
        public int? Index
        {
            get => _index;
            set => SetProperty(() => Index, ref _index, value);
        }

        /// <summary>
        /// Falls back to ColumnKey both when there is no name function and when the function
        /// returns null.
        /// </summary>
        public string DisplayName => GetDisplayNameAction?.Invoke() ?? ColumnKey;

        public bool DefaultShow { get; private set; }

        /// <summary>False for a column mapped with canBeHidden: false or mandatory: true; such a column stays shown.</summary>
        public bool CanBeHidden { get; private set; } = true;

        public int? DefaultIndex { get; private set; }

		public bool Show  
		{
			get => _show;
			set
			{
				// Setting false on a column that cannot be hidden is ignored. The parent is
				// updated only when SetProperty reports a change.
				if ((value || CanBeHidden) && SetProperty(() => Show, ref _show, value))
				{
					ParentViewModel.Update();

                    // Visibility here follows Show alone, while Refresh also takes ShowRow into
                    // account.
                    ShowVisibility = Show ? Visibility.Visible : Visibility.Collapsed;
                }
			}
		}

        /// <summary>
        /// Set by ColumnSelectorViewModel.Init for every column it receives.
        /// </summary>
        private WeakReferenceEx<ColumnSelectorViewModel> _parentViewModel;

        public ColumnSelectorViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ColumnSelectorViewModel>(value);
        }

		public Visibility ShowVisibility
		{
			get => _showVisibility;
			protected set
            {
                SetProperty(() => ShowVisibility, ref _showVisibility, value);
                IsVisible = _showVisibility == Visibility.Visible;
            }
		}

        public bool IsVisible
        {
            get => _isVisible;
            protected set => SetProperty(() => IsVisible, ref _isVisible, value);
        }        
        
        /// <summary>
        /// Whether the column is shown (IsVisible), as the report exports read it.
        /// </summary>
        public bool IsChecked => IsVisible;

        public bool Visible => IsVisible;

        /// <summary>
        /// The column's key (ColumnKey).
        /// </summary>
        public string ColumnName => ColumnKey;

        public string Name => ColumnKey;

        public bool ShowRow
        {
            get => _showRow;
            set
            {
                if (SetProperty(() => ShowRow, ref _showRow, value))
                {
                    ShowRowVisibility = ShowRow ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        public Visibility ShowRowVisibility
        {
            get => _showRowVisibility;
            protected set => SetProperty(() => ShowRowVisibility, ref _showRowVisibility, value);
        }

		/// <summary>
		/// The alias parameters are used only when the primary one is null. For example, with
		/// showAction and showFunc null, showCondition is used. A non-null alwaysShown replaces
		/// show.
		/// </summary>
		public ColumnSelectorItemViewModel Map(string columnKey, bool show = true, Func<bool> showAction = null, Func<string> getDisplayName = null, bool canBeHidden = true, bool mandatory = false, Func<bool> showFunc = null, Func<bool> showCondition = null, Func<string> nameFunc = null, Func<bool> canShow = null, bool? alwaysShown = null, Func<bool> shown = null, Func<string> displayText = null)
		{
            // showFunc, showCondition and canShow are the names other callers give the show action,
            // nameFunc the name they give getDisplayName.
            showAction ??= showFunc ?? showCondition ?? canShow ?? shown;
            getDisplayName ??= nameFunc ?? displayText;
            // alwaysShown is the name other callers give show (the column is shown by default).
            show = alwaysShown ?? show;
			CanBeHidden = canBeHidden && !mandatory;
			ColumnKey = columnKey;
			ShowAction = showAction;
			GetDisplayNameAction = getDisplayName;
            // For example, show false with mandatory true gives CanBeHidden false, so _show is
            // true.
            _show = show || !CanBeHidden;
            // The row result is read once here. ShowVisibility and IsVisible stay unset until
            // Refresh runs.
            _showRow = (showAction == null) || showAction();
            _showRowVisibility = ShowRow ? Visibility.Visible : Visibility.Collapsed;
            RaisePropertyChanged(() => Show);
            RaisePropertyChanged(() => ShowRow);
            RaisePropertyChanged(() => ShowRowVisibility);
            // Returned so a column can be resolved, mapped and added in one expression.
            return this;
		}

		/// <summary>
		/// Skips the parent's Update, so Init can apply server values without triggering a save.
		/// </summary>
		public void SetShow(bool value)
		{
			_show = value || !CanBeHidden;
			RaisePropertyChanged(() => Show);
		}

		public void SetIndex(int? value)
		{
			_index = value;
			RaisePropertyChanged(() => Index);
		}

        /// <summary>
        /// Init calls this right after adding new columns, before any server values are applied.
        /// </summary>
        public void CaptureDefaults()
        {
            if (_defaultsCaptured)
            {
                return;
            }

            DefaultShow = _show;
            DefaultIndex = _index;
            _defaultsCaptured = true;
        }

        /// <summary>
        /// Restores only the index, not Show.
        /// </summary>
        public void RestoreDefaultOrder()
        {
            SetIndex(DefaultIndex);
        }

		/// <summary>
		/// SaveInternal sends this shape for each column that has a key.
		/// </summary>
		public ColumnSelectorItemModel GetModel()
		{
			return new ColumnSelectorItemModel
			{
				ColumnKey = ColumnKey,
				Show = this.Show,
				Index = this.Index
			};
		}

		public void Refresh()
        {
            // For example, with _show true and ShowAction returning false, ShowVisibility and
            // ShowRowVisibility are Collapsed and IsVisible is false. Fields are written directly,
            // so nothing is saved.
            _showRow = ShowAction?.Invoke() ?? true;
            _showVisibility = _show && _showRow ? Visibility.Visible : Visibility.Collapsed;
            _showRowVisibility = _showRow ? Visibility.Visible : Visibility.Collapsed;
            _isVisible = _showVisibility == Visibility.Visible;
            RaisePropertyChanged(() => ShowRow);
            RaisePropertyChanged(() => ShowVisibility);
            RaisePropertyChanged(() => ShowRowVisibility);
            RaisePropertyChanged(() => IsVisible);
        }

        public void RaiseDisplayName()
        {
            RaisePropertyChanged(() => DisplayName);
        }

        public override string ToString()
        {
            return ColumnKey;
        }
    }
}

/*
 * Wraps one TagModel for a tag list, exposing its fields for binding, a Selected flag used when
 * picking tags for bulk deletion, and a command that passes focus to the parent's new-tag input.
 */
using System;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Notes.Interfaces;

namespace OMS.ViewModels.Notes
{
	public class OrderTagsViewModel : NotificationObject<TagModel>, ISelectableItemViewModel
	{
		/// <summary>
		/// Reached through ParentViewModel, which returns null when no parent was set.
		/// </summary>
		private WeakReferenceEx<IHaveTagsViewModel> _parentViewModel;
		private bool _selected;

		public DelegateCommand CheckEmptyCommand
		{
			get { return this.GetCommand(() => this.CheckEmptyCommand, this.CheckEmpty); }
		}

		public IHaveTagsViewModel ParentViewModel
		{
			get => this._parentViewModel?.Target;
			set => this._parentViewModel = new WeakReferenceEx<IHaveTagsViewModel>(value);
		}

		public long? Id
		{
			get => base.Model.Id;
		}

		public int? Index
		{
			get => base.Model.Index;
		}

		public string Text
		{
			get => base.Model.Text;
			// Writes through to the model, so edits show up in the parent's saved tags.
			set => this.SetProperty(() => this.Text, () => this.Model.Text, this.Model, value, false, false);
		}

		public bool Selected
		{
			get { return this._selected; }
			set { this._selected = value; RaisePropertyChanged(() => Selected); }
		}

		public void Map(TagModel tagModel)
		{
			this.Model = tagModel;
		}

		private void CheckEmpty()
		{
			// Only the last tag in the parent's list, and only when it has text, moves focus to
			// the new-tag input; editing an earlier tag does nothing.
			if (this.ParentViewModel.Tags.IndexOf(this) == this.ParentViewModel.Tags.Count - 1 && !string.IsNullOrEmpty(this.Text))
			{
				this.ParentViewModel.IsNewTagFocused = true;
			}
		}
	}
}

/*
 * Edits the notes, tags and descriptions of one business object, taken from a navigation
 * parameter, and hands the edited models back as the window's close result. InitViewParamsInternal
 * must run before InitializeInternal, because it stores the navigation model that every later step
 * reads. InitializeInternal builds child view models for the regular notes, the internal note, the
 * memo, the descriptions and the tags, then prepares an empty NewNote for input. AddNote and
 * AddTag move pending input into the collections. Save returns either an EditNoteModel or, in
 * bulk-delete mode, just the selected tags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Notes.Interfaces;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Notes
{
	/// <summary>
	/// Serves both as a normal notes editor and, when the navigation model carries TagsForDeletion,
	/// as a picker of tags to delete; IsBulkDeleteTags switches Save and CanSave between the two.
	/// </summary>
	public class OrderNotesEditViewModel : EditViewModel, IHaveTagsViewModel
	{
		/// <summary>
		/// Limit passed to CheckLength for OrderLine descriptions in CheckDescriptionLengths.
		/// </summary>
		private const int MaxDescriptionLength = 4095;
		/// <summary>
		/// Substring looked for in the business object type's enum name; for example SaleOrderItem
		/// contains it, SaleOrder does not.
		/// </summary>
		private const string Item = "Item";
		private NoteOrderEditNavigationModel _noteOrderEditNavigationModel;
		private readonly CompanySettingsProvider _companySettingsProvider;
		private ObservableCollection<OrderNoteEditViewModel> _notes;
		private OrderNoteEditViewModel _newNote;
		private BusinessObjectType _businessObjectType;
		private List<OrderNotesEditDescriptionViewModel> _descriptions;
		private bool _tooLongQbDescription;
		/// <summary>
		/// Kept out of Notes; Save appends its model after the text filter, so it is saved even
		/// with empty text.
		/// </summary>
		private OrderNoteEditViewModel _internalNote;
		private OrderNoteEditViewModel _orderMemo;
		private bool _showTags;
		private bool _isBulkDeleteTags;
		private bool _isHeader;
		private bool _tagsCharacterCasing;
		private ObservableCollection<OrderTagsViewModel> _tags;
		private ObservableCollection<OrderTagsViewModel> _tagsToDelete;
		private string _newTagText;
		private bool _isNewNoteFocused;
		private bool _isNewTagFocused;
		private bool _showDescriptions;
		private bool _showMemo;

		public OrderNotesEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CompanySettingsProvider companySettingsProvider)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			this._companySettingsProvider = companySettingsProvider;
		}

		public DelegateCommand AddNoteCommand
		{
			get { return this.GetCommand(() => this.AddNoteCommand, this.AddNote); }
		}

		public DelegateCommand AddTagCommand
		{
			get { return this.GetCommand(() => this.AddTagCommand, this.AddTag); }
		}

		public DelegateCommand RemoveNoteCommand
		{
			get { return this.GetCommand<DelegateCommand, OrderNoteEditViewModel>(() => this.RemoveNoteCommand, this.RemoveNote); }
		}

		public DelegateCommand RemoveTagCommand
		{
			get { return this.GetCommand<DelegateCommand, OrderTagsViewModel>(() => this.RemoveTagCommand, this.RemoveTag); }
		}

		public ObservableCollection<OrderNoteEditViewModel> Notes
		{
			get { return this._notes; }
			set { this._notes = value; }
		}

		public OrderNoteEditViewModel NewNote
		{
			get { return this._newNote; }
			set { this._newNote = value; }
		}

		public OrderNoteEditViewModel InternalNote
		{
			get { return this._internalNote; }
			set { this._internalNote = value; }
		}

		public OrderNoteEditViewModel OrderMemo
		{
			get { return this._orderMemo; }
			set { this._orderMemo = value; }
		}

		public List<OrderNotesEditDescriptionViewModel> Descriptions
		{
			get { return this._descriptions; }
			set { this._descriptions = value; }
		}

		public bool ShowMemo
		{
			get { return this._showMemo; }
			set { this._showMemo = value; }
		}

		public bool TooLongQbDescription
		{
			get { return this._tooLongQbDescription; }
			set { this._tooLongQbDescription = value; }
		}

		public BusinessObjectType BusinessObjectType
		{
			get { return this._businessObjectType; }
		}

		/// <summary>
		/// True only for the five header-level types listed; every other type, item types included,
		/// gives false.
		/// </summary>
		public bool ShowMemoWarningMessage => this.BusinessObjectType switch
		{
			BusinessObjectType.SaleOrder or BusinessObjectType.Quote or BusinessObjectType.Requisition or BusinessObjectType.PurchaseOrder or BusinessObjectType.ReceiveInventory => true,
			_ => false
		};

		public bool ShowDoNotCopy => this.BusinessObjectType == BusinessObjectType.ItemWarehouse || this.BusinessObjectType == BusinessObjectType.CustomerItem;

		public bool ShowTags
		{
			get { return this._showTags; }
			set { this._showTags = value; }
		}

		public bool IsBulkDeleteTags
		{
			get { return this._isBulkDeleteTags; }
			set { this._isBulkDeleteTags = value; }
		}

		public bool IsHeader
		{
			get { return this._isHeader; }
			set { this._isHeader = value; }
		}

		public bool ShowDescriptions
		{
			get { return this._showDescriptions; }
			set { this._showDescriptions = value; }
		}

		public bool TagsCharacterCasing
		{
			get { return this._tagsCharacterCasing; }
			set { this._tagsCharacterCasing = value; }
		}

		public ObservableCollection<OrderTagsViewModel> Tags
		{
			get { return this._tags; }
			set { this._tags = value; }
		}

		/// <summary>
		/// Builds a new collection on each read, leaving out tags whose model is NotForSave, so
		/// callers that change Tags must raise the change for this property themselves, as AddTag
		/// and RemoveTag do.
		/// </summary>
		public ObservableRangeCollection<OrderTagsViewModel> TagsToShow
		{
			get
			{
				return new ObservableRangeCollection<OrderTagsViewModel>((this._tags ?? new ObservableCollection<OrderTagsViewModel>()).Where(t => !t.Model.NotForSave));
			}
		}

		public ObservableCollection<OrderTagsViewModel> TagsToDelete
		{
			get { return this._tagsToDelete; }
			set { this._tagsToDelete = value; }
		}

		public string NewTagText
		{
			get { return this._newTagText; }
			set { this._newTagText = value; }
		}

		public bool IsNewNoteFocused
		{
			get { return this._isNewNoteFocused; }
			set { this._isNewNoteFocused = value; }
		}

		public bool IsNewTagFocused
		{
			get { return this._isNewTagFocused; }
			set { this._isNewTagFocused = value; }
		}

		/// <summary>
		/// Sets TooLongQbDescription only for the five listed types; for any other type it is false
		/// whatever the text length. Expects Descriptions to be set, which InitializeInternal does
		/// before calling it. Only OrderLine descriptions are checked, each with the 4095 limit.
		/// </summary>
		public void CheckDescriptionLengths()
		{
			var typeWithDescription = this.BusinessObjectType == BusinessObjectType.SaleOrderItem
			                          || this.BusinessObjectType == BusinessObjectType.InvoiceItem
			                          || this.BusinessObjectType == BusinessObjectType.SalesCreditMemoItem
			                          || this.BusinessObjectType == BusinessObjectType.SalesDebitMemo
			                          || this.BusinessObjectType == BusinessObjectType.ReceiveInventoryItem;

			this.TooLongQbDescription = typeWithDescription && this.Descriptions
				.Where(x => x.DescriptionType == OMS.Shared.Common.Enums.Item.DefaultItemDescriptionType.OrderLine)
				.Any(x => x.CheckLength(MaxDescriptionLength));
		}

		protected override void InitViewParamsInternal()
		{
			// The rest of initialization reads this model, so this must run first.
			this._noteOrderEditNavigationModel = this.ViewParams.Get<NoteOrderEditNavigationModel>("InputParameter");
			this._businessObjectType = this._noteOrderEditNavigationModel.BusinessObjectType;
		}

		protected override async Task<bool> InitializeInternal()
		{
			bool result = await base.InitializeInternal();

			// Starts empty so that, outside bulk-delete mode, TagsToDelete is never null.
			this.TagsToDelete = new ObservableCollection<OrderTagsViewModel>();
			this.ShowMemo = !this._noteOrderEditNavigationModel.HideMemo;
			// Bulk-delete mode: the regular tag list is replaced with an empty array, so Tags ends
			// up empty and only TagsToDelete is filled, with indexes starting at 1.
			if (this._noteOrderEditNavigationModel.TagsForDeletion != null)
			{
				this.IsBulkDeleteTags = true;
				this._noteOrderEditNavigationModel.TagModel = new List<TagModel>().ToArray();
				List<OrderTagsViewModel> tags = new List<OrderTagsViewModel>();
				int i = 1;
				foreach (TagModel tag in this._noteOrderEditNavigationModel.TagsForDeletion)
				{
					OrderTagsViewModel tempVMTags = DependencyLocatorBase.DependencyContainer.Resolve<OrderTagsViewModel>();
					tempVMTags.ParentViewModel = this;
					tempVMTags.Map(tag);
					tempVMTags.Model.Index = i;
					i++;
					tags.Add(tempVMTags);
				}
				this.TagsToDelete = new ObservableCollection<OrderTagsViewModel>(tags);
			}

			var notes = new List<OrderNoteEditViewModel>();
			// Item-level types never get a blank memo created below.
			var isItem = this._noteOrderEditNavigationModel.BusinessObjectType.ToString().Contains(Item);
			// Memo notes are handled in the memo step. An InternalOrder note becomes InternalNote
			// instead of joining Notes; if there are several, the last one read wins.
			foreach (OrderNoteModel noteModel in this._noteOrderEditNavigationModel.NoteModel.Where(x => x.NoteReferenceType != NoteReferenceType.Memo))
			{
				OrderNoteEditViewModel tempVMNotes = DependencyLocatorBase.DependencyContainer.Resolve<OrderNoteEditViewModel>();
				tempVMNotes.ParentViewModel = this;
				tempVMNotes.Map(noteModel);
				tempVMNotes.Initialize();

				if (noteModel.NoteReferenceType == NoteReferenceType.InternalOrder)
				{
					this.InternalNote = tempVMNotes;
				}
				else if (noteModel.NoteReferenceType != NoteReferenceType.InternalOrder)
				{
					notes.Add(tempVMNotes);
				}
			}

			// An existing memo is reused. A header-level type with no memo gets a blank one so the
			// user can write it. An item-level type with no memo leaves OrderMemo null.
			if (this.ShowMemo)
			{
				var memoModel = this._noteOrderEditNavigationModel.NoteModel.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Memo);
				if (memoModel != null)
				{
					this.OrderMemo = DependencyLocatorBase.DependencyContainer.Resolve<OrderNoteEditViewModel>();
					this.OrderMemo.ParentViewModel = this;
					this.OrderMemo.Model = memoModel;
					this.OrderMemo.Initialize();
				}

				if (!isItem && memoModel == null)
				{
					var orderMemoModel = OrderNoteModelExtensions.GetNewForOrderItem(this._noteOrderEditNavigationModel.BusinessObjectType, NoteReferenceType.Memo, string.Empty);
					this.OrderMemo = DependencyLocatorBase.DependencyContainer.Resolve<OrderNoteEditViewModel>();
					this.OrderMemo.ParentViewModel = this;
					this.OrderMemo.Model = orderMemoModel;
					this.OrderMemo.Initialize();
				}
			}

			this.Notes = new ObservableCollection<OrderNoteEditViewModel>(notes);
			this.ShowTags = this._noteOrderEditNavigationModel.ShowTags;
			this.ShowDescriptions = this._noteOrderEditNavigationModel.ShowDescriptions;
			this.IsHeader = this._noteOrderEditNavigationModel.IsHeader;
			// Sorted by DescriptionType. A null list leaves Descriptions null, and Save copes with
			// that through its null-conditional select.
			List<OrderDescriptionModel> descriptionModels = this._noteOrderEditNavigationModel.OrderDescription?.OrderBy(c => c.DescriptionType).ToList();
			if (descriptionModels != null)
			{
				this.Descriptions = new List<OrderNotesEditDescriptionViewModel>();

				foreach (OrderDescriptionModel descriptionModel in descriptionModels)
				{
					OrderNotesEditDescriptionViewModel tempVMDesc = DependencyLocatorBase.DependencyContainer.Resolve<OrderNotesEditDescriptionViewModel>();
					tempVMDesc.Model = descriptionModel;
					tempVMDesc.ParentViewModel = this;
					tempVMDesc.Initialize();

					// In header mode only the OrderLine description is shown bold and marked as
					// header.
					if (this.IsHeader && tempVMDesc.DescriptionType == OMS.Shared.Common.Enums.Item.DefaultItemDescriptionType.OrderLine)
					{
						tempVMDesc.Bold = true;
						tempVMDesc.IsHeader = this.IsHeader;
					}

					this.Descriptions.Add(tempVMDesc);
				}

				this.CheckDescriptionLengths();
			}

			if (this.ShowTags)
			{
				// Company settings are fetched only when tags are shown; otherwise
				// TagsCharacterCasing stays false.
				this.TagsCharacterCasing = (await this._companySettingsProvider.Get()).TagsShouldBeDisplayedAsCaps;
			}

			List<OrderTagsViewModel> tagsVM = new List<OrderTagsViewModel>();
			// TagModel must not be null here; in bulk-delete mode it was set to an empty array
			// above, so this takes the else branch.
			if (this._noteOrderEditNavigationModel.TagModel.Length != 0)
			{
				int i = 1;
				foreach (TagModel tag in this._noteOrderEditNavigationModel.TagModel)
				{
					OrderTagsViewModel tempVMTags = DependencyLocatorBase.DependencyContainer.Resolve<OrderTagsViewModel>();
					tempVMTags.ParentViewModel = this;
					tempVMTags.Map(tag);
					tempVMTags.Model.Index = i;
					i++;
					tagsVM.Add(tempVMTags);
				}

				this.Tags = new ObservableCollection<OrderTagsViewModel>(tagsVM);
			}
			else
			{
				this.Tags = new ObservableCollection<OrderTagsViewModel>();
			}

			// Runs after Notes is set, because the blank note's type and flags depend only on the
			// navigation model, not on existing notes.
			this.InitNewNote();
			this.RaiseCanExecuteChanged();

			return result;
		}

		protected override Task<bool> Save(BaseChildControl window)
		{
			// Bulk-delete mode closes with the list of selected tag models instead of an
			// EditNoteModel.
			if (this.IsBulkDeleteTags)
			{
				List<TagModel> selectedTags = this.TagsToDelete.Where(x => x.Selected).Select(c => c.Model).ToList();

				this.NavigationManager.CloseWindow(window, new CloseParameter { Result = selectedTags });
				return Task.FromResult(true);
			}

			// The memo joins Notes only when it has text, and goes first so it leads the saved
			// list.
			if (!string.IsNullOrEmpty(this.OrderMemo?.Text))
			{
				this.Notes.Insert(0, this.OrderMemo);
			}

			// Pending text that was never added with AddNote is still saved, numbered after the
			// existing OrderItemInternal notes.
			if (!string.IsNullOrEmpty(this.NewNote?.Text))
			{
				this.NewNote.Model.Index = this.Notes.Count(c => c.NoteReferenceType == NoteReferenceType.OrderItemInternal) + 1;
				this.Notes.Add(this.NewNote);
			}

			// Notes and tags with empty text are dropped here; the internal note is added
			// afterwards without this filter.
			var notes = this.Notes.Where(x => !string.IsNullOrEmpty(x.Text)).Select(c => c.Model).ToList();
			var tags = this.Tags.Where(x => !string.IsNullOrEmpty(x.Text)).Select(c => c.Model).ToList();
			if (this.InternalNote != null)
			{
				notes.Add(this.InternalNote.Model);
			}

			// A memo that was never stored (no Id) and holds only whitespace is dropped. For
			// example, text "  " passes the empty check above but is removed here, while a stored
			// memo with the same text is kept.
			var deletedMemoNote = notes.FirstOrDefault(c => c.NoteReferenceType == NoteReferenceType.Memo
			                                    && !c.Id.HasValue
			                                    && string.IsNullOrWhiteSpace(c.Text));

			if (deletedMemoNote != null)
			{
				notes.Remove(deletedMemoNote);
			}

			var model = new EditNoteModel
			{
				Notes = new ObservableCollection<OrderNoteModel>(notes),
				Description = this.Descriptions?.Select(x => x.Model).ToList(),
				Tags = new ObservableRangeCollection<TagModel>(tags)
			};

			this.NavigationManager.CloseWindow(window, new CloseParameter { Result = model });
			return Task.FromResult(true);
		}

		protected override bool CanSave(BaseChildControl window)
		{
			// In bulk-delete mode, saving needs at least one tag offered for deletion; whether any
			// are selected is not checked here.
			if (this.IsBulkDeleteTags)
			{
				return base.CanSave(window) && this.TagsToDelete.Any();
			}

			// Each note must have no errors and exactly one audience: only ToVendor, only
			// ToCustomer, only Internal, or none of those three with ToAll set. A note with both
			// ToVendor and ToCustomer blocks saving.
			return base.CanSave(window)
			       && this.Notes.All(c => !c.HasErrors)
			       && this.Notes.All(
				       c =>
					       (c.ToVendor && !c.ToCustomer && !c.Internal)
					       || (c.ToCustomer && !c.ToVendor && !c.Internal)
					       || (c.Internal && !c.ToVendor && !c.ToCustomer)
					       || (!c.Internal && !c.ToVendor && !c.ToCustomer && c.ToAll)
			       );
		}

		public void AddNote()
		{
			// Empty input is ignored, so the button does nothing until text is typed.
			if (string.IsNullOrEmpty(this.NewNote.Text))
			{
				return;
			}

			OrderNoteEditViewModel vm = DependencyLocatorBase.DependencyContainer.Resolve<OrderNoteEditViewModel>();
			// Copies the pending note into a new model so NewNote can be reset and reused. Index
			// is 1-based among OrderItemInternal notes: with 2 existing OrderItemInternal notes the new one gets
			// 3.
			vm.Model = new OrderNoteModel(this.NewNote.Model)
			{
				Index = this.Notes.Count(c => c.NoteReferenceType == NoteReferenceType.OrderItemInternal) + 1
			};
			vm.ParentViewModel = this;
			vm.Model.InternalId = Guid.NewGuid();
			vm.Initialize();

			// Notes for OrderItemShipping are always stored as internal.
			if (this.BusinessObjectType == BusinessObjectType.OrderItemShipping)
			{
				vm.Internal = true;
			}

			this.Notes.Add(vm);

			// Resets the input to its defaults: internal, with no audience flags. For
			// CreditCardTransaction it is customer-facing instead, matching InitNewNote.
			this.NewNote.Text = string.Empty;
			this.NewNote.Internal = true;
			this.NewNote.ToAll = false;
			this.NewNote.ToVendor = false;
			this.NewNote.ToCustomer = false;
			this.NewNote.NeedAddToVendor = false;
			if (this.BusinessObjectType == BusinessObjectType.CreditCardTransaction)
			{
				this.NewNote.ToCustomer = true;
				this.NewNote.Internal = false;
			}

			this.IsNewNoteFocused = true;
			// Raised by hand so the view moves focus back to the input even when the flag was
			// already true.
			this.RaisePropertyChanged("IsNewNoteFocused", false, true);
		}

		/// <summary>
		/// Creates the blank OrderItemInternal note bound to the input box. It is internal for
		/// OrderItemShipping and QuoteItem, and marked ToCustomer for CreditCardTransaction.
		/// </summary>
		private void InitNewNote()
		{
			var orderNoteModel = OrderNoteModelExtensions.GetNewForOrderItem(this._noteOrderEditNavigationModel.BusinessObjectType, NoteReferenceType.OrderItemInternal, string.Empty);
			OrderNoteEditViewModel viewModel = DependencyLocatorBase.DependencyContainer.Resolve<OrderNoteEditViewModel>();
			viewModel.ParentViewModel = this;
			viewModel.Model = orderNoteModel;
			viewModel.Initialize();

			if (this.BusinessObjectType == BusinessObjectType.OrderItemShipping || this.BusinessObjectType == BusinessObjectType.QuoteItem)
			{
				viewModel.Internal = true;
			}

			if (this.BusinessObjectType == BusinessObjectType.CreditCardTransaction)
			{
				viewModel.ToCustomer = true;
			}

			this.NewNote = viewModel;
			this.RaisePropertyChanged("NewNote", false, true);
		}

		private void RemoveNote(OrderNoteEditViewModel editViewModel)
		{
			this.Notes.Remove(editViewModel);
			// Refreshes command state, since CanSave depends on the remaining notes.
			this.RaiseCanExecuteChanged();
		}

		private void RemoveTag(OrderTagsViewModel model)
		{
			this.Tags.Remove(model);
			// When the last tag is removed, focus goes back to the new-tag input.
			if (this.Tags.Count == 0)
			{
				this.IsNewTagFocused = true;
			}

			this.RaisePropertyChanged(() => this.TagsToShow, false, true);
			this.RaiseCanExecuteChanged();
		}

		public void AddTag()
		{
			if (string.IsNullOrEmpty(this.NewTagText))
			{
				return;
			}

			OrderTagsViewModel vm = DependencyLocatorBase.DependencyContainer.Resolve<OrderTagsViewModel>();
			vm.Model = new TagModel();
			// Index is count-based: with 2 tags the new one gets 3.
			vm.Model.Index = this.Tags.Count + 1;
			vm.ParentViewModel = this;
			vm.Model.Text = this.NewTagText;
			this.Tags.Add(vm);

			// Clears the input directly and raises the change notification by hand.
			this._newTagText = null;
			this.RaisePropertyChanged("NewTagText", false, true);
			// Keeps focus in the tag input so several tags can be typed in a row.
			this.IsNewTagFocused = true;
			this.RaisePropertyChanged(() => this.TagsToShow, false, true);
		}
	}
}

/*
 * Backs one handling-unit row of a bulk pallet assignment screen by exposing its name, index,
 * orders and notes. On initialization it shows the text of the first Document-type note, or a
 * default label if there is none. The note command edits a copy of that note in a dialog, then
 * adds, replaces or removes it in the model's note list, saves the whole list through the pallet
 * service, and moves focus back to the parent's search query. The rename command passes flags
 * through the shared view parameters to the pallet dialog and copies back any returned name. The
 * parent row container is held through a weak reference wrapper.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Pallet;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using OMS.View.Core.Controls.Dialog;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet;
using MireDex.Client.Utils;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using OMS.ViewModels.Dictionary.Pallet.Models;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain;
using OMS.Domain.Models.Note;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Helpers;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;

namespace OMS.ViewModels.Dictionary.Pallet
{
    public class BulkAssignPalletViewModel : EditViewModel<PalletListModel>
    {        
        private readonly PalletService _palletService;
        private readonly NavigationExplorer _navigationExplorer;
        private int _index;
        private string _noteText;
        private WeakReferenceEx<BulkAssignPalletMainViewModel> _parentViewModel;

        public BulkAssignPalletViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
           Utils.Helpers.Messenger.Messenger messenger, PalletService palletService, NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _palletService = palletService;
            _navigationExplorer = navigationExplorer;
        }

        public SimpleAsyncDelegateCommand OpenNoteCommand => GetAsyncCommand(() => OpenNoteCommand, OpenNote);

        public DelegateCommand EditPalletNameCommand => GetCommand(() => EditPalletNameCommand, EditPalletName);

        /// <summary>
        /// Returns null when no parent has been assigned; OpenNote dereferences it without a check,
        /// so a parent must be set before that command runs.
        /// </summary>
        public BulkAssignPalletMainViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BulkAssignPalletMainViewModel>(value);
        }

        public string Name
        {
            get => Model.Name;
            private set
            {
                Model.Name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public int Index
        {
            get => _index;
            set
            {
                _index = value;
                RaisePropertyChanged(() => Index);
            }
        }

        public bool IsLinkedPallet { get; set; }

        /// <summary>
        /// The orders on the unit, each with its ship order id; empty when the unit has none.
        /// </summary>
        public IList<PalletShipOrderModel> ShipOrders => Model?.ShipOrders?
            .Select(x => new PalletShipOrderModel(x) { ShipOrderId = x.Id })
            .ToList() ?? new List<PalletShipOrderModel>();
        /// <summary>
        /// Returns the model's own collection, so the adds, replacements and removals in OpenNote
        /// change the model directly, and SaveNotes sends that same list.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

        public string NoteText
        {
            get => _noteText;
            private set
            {
                _noteText = value;
                RaisePropertyChanged(() => NoteText);
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Only the first note with the Document reference type is shown; notes of other
            // reference types are left as they are.
            var note = Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Document);

            if (!string.IsNullOrEmpty(note?.Text))
            {
                NoteText = note.Text;
            }
            else
            {
                // Placeholder label shown while the unit has no document note text.
                NoteText = Resources.Dictionary.m_OrderNote;
            }

            return await base.InitializeInternal();
        }

        private async Task OpenNote()
        {
            var note = Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Document);
            // Taken before the substitute note is created, because it later decides between adding
            // a new note and replacing an existing one.
            var isEmptyNote = note == null;
            if (note == null)
            {
                note = new OrderNoteModel
                {
                    EntityType = BusinessObjectType.HandlingUnit,
                    NoteReferenceType = NoteReferenceType.Document
                };
            }


            // The dialog takes its input from the shared ViewParams, and the deep clone keeps
            // dialog edits out of the live list until they are applied below.
            ViewParams["InputModel"] = new EditPosNotesDialogModel() { Note = note.DeepClone() };

            var dialogModel = await new DialogControl<object>(typeof(UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosNotesDialog))
                .ShowDialog<object>(null, "Order Note", null, true, true, null) as EditPosNotesDialogModel;

            // A result that is not an EditPosNotesDialogModel skips all changes and the save, but
            // focus still returns to the search query.
            if (dialogModel != null)
            {
                if (string.IsNullOrEmpty(dialogModel.Note.Text))
                {
                    // Clearing a note that never existed leaves nothing to remove or save, so this
                    // branch only refocuses and returns.
                    if (isEmptyNote)
                    {
                        ParentViewModel.SetFocusOnSearchQueryCommand.Execute(null);
                        return;
                    }
                    NoteText = Resources.Dictionary.m_OrderNote;
                    // An existing note whose text was cleared is taken out of the list and the
                    // placeholder is restored, so the save sends the list without it.
                    Notes.RemoveAt(Notes.IndexOf(Notes.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Document)));
                }
                else
                {
                    NoteText = dialogModel.Note.Text;
                    if (isEmptyNote)
                    {
                        Notes.Add(dialogModel.Note);
                    }
                    else
                    {
                        // The note is replaced in place, so the other notes keep their order in
                        // the saved list.
                        var noteIndex = Notes.IndexOf(Notes.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Document));

                        Notes[noteIndex] = dialogModel.Note;
                    }
                }

                await SaveNotes();
            }

            ParentViewModel.SetFocusOnSearchQueryCommand.Execute(null);
        }

        private async Task SaveNotes()
        {
            // Model.Id.Value requires the model to carry an id; otherwise this throws before any
            // call to the service.
            await EditOrSaveNote(Model.Id.Value, Notes);
        }

        /// <summary>
        /// Stores the pallet's notes as its whole note list.
        /// </summary>
        private async Task EditOrSaveNote(long id, ObservableCollection<OrderNoteModel> notes)
        {
            await _palletService.SaveOrderNote(new OMS.Domain.Models.Orders.TargetNoteModel { Id = id, Notes = notes });
        }

        private void EditPalletName()
        {
            // The pallet dialog reads these keys from the shared ViewParams, and EditOnlyName
            // limits it to changing the name.
            ViewParams["Id"] = Model.Id.Value;
            ViewParams["EditOnlyName"] = true;
            ViewParams["IsOutboundHandlingUnitContext"] = true;
            DialogResult result;
            try
            {
                result = _navigationExplorer.ShowGeneratePalletDialog(ParentViewModel?.UnitEditDialogTitle);
            }
            finally
            {
                // The context flag is reset in finally, so it is cleared even if the dialog throws
                // and later dialogs that share ViewParams don't see it.
                ViewParams["IsOutboundHandlingUnitContext"] = false;
            }

            // Any output that is not a PalletDto leaves the name unchanged.
            var pallet = result.OutputResult as PalletDto;

            if (pallet != null)
            {
                // The setter writes to the model and raises the change notification for Name.
                Name = pallet.Name;
            }
        }
    }
}

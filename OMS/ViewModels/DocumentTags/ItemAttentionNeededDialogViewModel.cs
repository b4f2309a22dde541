/*
 * Reads its ItemAttentionNeededContext from the view params, builds the checkable Reasons list
 * from it on initialization, and on save sends the checked reasons to AttentionNeededReasonService
 * before closing the window. Without a context the list stays empty and saving is disabled, so
 * Save can rely on _context being set. In remove mode the line's attention is cleared and the
 * reasons still checked are marked again. In add mode only the checked reasons not already on the
 * line are marked, each with the typed note.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Reason;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.DocumentTags
{
    /// <summary>
    /// Marks a document line as needing attention with reasons and a note, or removes some of the
    /// reasons it has. Adding closes with the saved note and the line's reasons; removing closes
    /// with the reasons left.
    /// </summary>
    public class ItemAttentionNeededDialogViewModel : EditViewModel
    {
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        /// <summary>
        /// Null until InitViewParamsInternal finds the input parameter; the properties and CanSave
        /// check for null, and Save depends on CanSave having done so.
        /// </summary>
        private ItemAttentionNeededContext _context;
        private string _note;

        public ItemAttentionNeededDialogViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, AttentionNeededReasonService attentionNeededReasonService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _attentionNeededReasonService = attentionNeededReasonService;
        }

        public ObservableCollection<SelectableViewModel<ReasonLookupDto>> Reasons { get; } = new();

        /// <summary>
        /// A missing context compares as null, not Remove, so the dialog counts as adding.
        /// </summary>
        public bool IsRemoveMode => _context?.Mode == ItemAttentionDialogMode.Remove;

        /// <summary>
        /// Example: code "A1" and name "Widget" give "A1 Widget"; an empty code gives just
        /// "Widget".
        /// </summary>
        public string ItemName => _context == null ? null : string.IsNullOrEmpty(_context.ItemCode) ? _context.ItemName : $"{_context.ItemCode} {_context.ItemName}";

        public string Note
        {
            get => _note;
            set { _note = value; RaisePropertyChanged(() => Note); }
        }

        protected override void InitViewParamsInternal()
        {
            _context = ViewParams.Get<ItemAttentionNeededContext>(Constants.InputParameterKey);
        }

        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();
            if (_context == null)
            {
                return result;
            }

            // Removing lists the line's reasons, all kept until unchecked; adding offers the
            // document type's reasons with those already on the line checked.
            IEnumerable<ReasonLookupDto> reasons = _context.ExistingReasons;
            if (!IsRemoveMode)
            {
                // Take = int.MaxValue with Skip 0 brings the whole catalog of the document type in
                // one page.
                var catalog = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
                {
                    BusinessObjectType = _context.DocumentType,
                    Skip = 0,
                    Take = int.MaxValue,
                });
                reasons = catalog.Select(x => new ReasonLookupDto { Id = x.Id, Name = x.Name, Description = x.Description });
            }

            foreach (var reason in reasons)
            {
                // In add mode a reason starts checked when its Id is in SelectedReasonIds; both
                // sides are long?, so a reason with no Id is checked only if the list holds a
                // null.
                Reasons.Add(new SelectableViewModel<ReasonLookupDto>
                {
                    Value = reason,
                    Selected = IsRemoveMode || _context.SelectedReasonIds.Contains(reason.Id),
                });
            }

            return result;
        }

        protected override bool CanSave(BaseChildControl window) => _context != null && base.CanSave(window);

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The line is always sent as a ShipOrderItem, whatever the context's DocumentType and
            // Scope are.
            var line = new IdTypeModel(_context.LineId, BusinessObjectType.ShipOrderItem);
            var chosen = Reasons.Where(x => x.Selected).Select(x => x.Value).ToList();

            if (IsRemoveMode)
            {
                // The server clears a line's attention as a whole, so the reasons kept are marked
                // again afterwards.
                await _attentionNeededReasonService.MarkNoAttentionNeeded(line);
                // Reasons without an Id are skipped; each kept reason goes back with its own
                // Description, not the note field.
                foreach (var reason in chosen.Where(x => x.Id.HasValue))
                {
                    await _attentionNeededReasonService.MarkAttentionNeeded(new MarkAttentionNeededContract
                    {
                        Order = line,
                        AttentionId = reason.Id.Value,
                        Description = reason.Description,
                    });
                }

                NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = (IList<ReasonLookupDto>)chosen });
                return true;
            }

            ReasonDto note = null;
            // Reasons already on the line are not sent again, so checking only existing reasons
            // saves nothing.
            foreach (var reason in chosen.Where(x => x.Id.HasValue && !_context.ExistingReasons.Any(e => e.Id == x.Id)))
            {
                var saved = await _attentionNeededReasonService.MarkAttentionNeeded(new MarkAttentionNeededContract
                {
                    Order = line,
                    AttentionId = reason.Id.Value,
                    Description = Note,
                });
                // Only the last reason the server returns is kept as the note; when none comes
                // back, the window closes as cancelled and Save returns false.
                if (saved != null)
                {
                    note = new ReasonDto { Id = saved.Id, Name = saved.Name, Description = saved.Description };
                }
            }

            // The result pairs the saved note with every checked reason, existing ones included.
            NavigationManager.CloseWindow(window, new CloseParameter
            {
                IsCancel = note == null,
                Result = (note, (IList<ReasonLookupDto>)chosen),
            });
            return note != null;
        }
    }
}

using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Notes;

/// <summary>
/// Dialog that lets staff edit one note, either passed in as text or picked from the notes of the
/// order handed as "Id", which it loads and saves.
/// </summary>
public class OrderNoteQuickEditViewModel : EditViewModel
{
    private readonly SaleOrderService _saleOrderService;

    private long? _id;

    private OrderNoteModel _orderNote;

    private TargetNoteModel _noteModel;

    private string _stringNote;

    public OrderNoteQuickEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, SaleOrderService saleOrderService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _saleOrderService = saleOrderService;
    }
    public DelegateCommand CancelDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    public DelegateCommand SaveDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);

    public OrderNoteModel OrderNote => _orderNote;

    protected override void InitViewParamsInternal()
    {
        // "Id" takes precedence; "InputModel" is read only when no Id is supplied, so a passed
        // string is ignored alongside an Id.
        if (ViewParams.HasValue<long?>("Id"))
        {
            _id = ViewParams.Get<long>("Id");
        }

        else if (ViewParams.HasValue<string>("InputModel"))
        {
            _stringNote = ViewParams.Get<string>("InputModel");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        if (!await base.InitializeInternal())
        {
            return false;
        }
        // Only the notes of the order handed as "Id" are fetched, because saving sends this loaded
        // model back.
        if (_id == null)
        {
            // A passed string becomes a new external ending note with Id -1, which OK hands back.
            _orderNote = new OrderNoteModel
            {
                Id = -1,
                DescriptionType = DescriptionType.Notes,
                NoteReferenceType = NoteReferenceType.External,
                NoteType = NoteType.Ending,
                Text = _stringNote
            };

        }
        else
        {
            _noteModel = await _saleOrderService.LoadSaleOrderNote(_id.Value);
            _orderNote = GetNote();
        }


        return true;

    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }

    /// <summary>
    /// Closes with the note's text only when SaveNote succeeds; on failure the dialog stays open.
    /// </summary>
    private async void SaveDialog(BaseDialogContent dialog)
    {
        if (await SaveNote())
        {
            dialog?.DialogContainer.SetResult(OrderNote.Text);
        }
    }

    /// <summary>
    /// Saves the whole fetched model of the handed order, not OrderNote; a passed string is only
    /// handed back.
    /// </summary>
    private async Task<bool> SaveNote() => _id == null || await _saleOrderService.SaveSaleOrderNote(_noteModel);

    private OrderNoteModel GetNote()
    {
        OrderNoteModel note;

        // An Id of -1 selects the first non-external note; any other Id selects the first external
        // note.
        if (_id == -1)
        {
            note = _noteModel.Notes?.Where(x => x.NoteReferenceType != NoteReferenceType.External)
                .FirstOrDefault();
        }
        else
        {
            note = _noteModel.Notes?.Where(x => x.NoteReferenceType == NoteReferenceType.External).FirstOrDefault();
        }

        // When nothing matches, a new external ending note of the order joins its notes, so the
        // text typed into it is stored on OK.
        if (note == null)
        {
            note = new OrderNoteModel
            {
                DescriptionType = DescriptionType.Notes,
                NoteReferenceType = NoteReferenceType.External,
                NoteType = NoteType.Ending,
                EntityId = _id.Value,
                EntityType = BusinessObjectType.SaleOrder
            };
            (_noteModel.Notes ??= new ObservableCollection<OrderNoteModel>()).Add(note);
        }

        return note;
    }
}

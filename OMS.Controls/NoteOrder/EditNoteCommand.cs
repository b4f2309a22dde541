/*
 * Opens the note edit dialog for a set of notes, descriptions and tags, and merges the dialog's
 * output back into the caller's collections in place. Execute hands the dialog copies through the
 * shared ViewParams entry "InputParameter". The Edit mapping folds a note sent to customer, vendor
 * and internal into one ToAll flag. Only a true result carrying an EditNoteModel output triggers
 * the merge by InternalId, after which the optional PostSaveCommand runs.
 */
namespace OMS.Controls.NoteOrder;

using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Utils;
using MireDex.Common.IoC;
using MoreLinq;
using OMS.Domain.Models;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Notes;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Navigation;

public sealed class EditNoteCommand : CommandExtension<EditNoteCommand>
{
    private readonly INavigationExplorer _navigationExplorer;
    private readonly ViewParams _viewParams;

    public EditNoteCommand()
    {
        _navigationExplorer = IocContainerProvider.Instance.Resolve<INavigationExplorer>();
        _viewParams = IocContainerProvider.Instance.Resolve<ViewParams>();
    }

    public override void Execute(object parameter)
    {
        if (parameter is not EditNoteModel editNoteModel || editNoteModel.Notes == null)
        {
            return;
        }

        var notes = editNoteModel.Notes;
        var descriptions = editNoteModel.Description;

        // Only Header, DetailAdded and ReceivingHeader notes go to the dialog, each copied into a
        // new OrderNoteModel, and descriptions are copied too, so dialog edits reach the originals
        // only through the merge below; tags are passed as an array of the same TagModel
        // instances.
        _viewParams["InputParameter"] = new NoteOrderEditNavigationModel
        {
            NoteModel = notes
                .Where(
                    c => c.NoteReferenceType == NoteReferenceType.Header ||
                    c.NoteReferenceType == NoteReferenceType.DetailAdded ||
                    c.NoteReferenceType == NoteReferenceType.ReceivingHeader).Select(c => Map(c, Action.Edit))
                .ToArray(),
            BusinessObjectType = editNoteModel.BusinessObjectType,
            OrderDescription = descriptions?.Select(c => Map(c)).ToArray(),
            ShowTags = editNoteModel.ShowTags,
            ShowDescriptions = editNoteModel.ShowDescriptions,
            TagModel = editNoteModel.Tags?.ToArray(),
            IsHeader = editNoteModel.IsHeader,
            HideMemo = editNoteModel.HideMemo,
        };

        var dialogResult = _navigationExplorer.ShowNoteOrderEditDialog();

        // A null or false result, or a missing EditNoteModel output, leaves the caller's
        // collections untouched and skips PostSaveCommand.
        if (dialogResult.Result.HasValue)
        {
            if (dialogResult.Result.Value)
            {
                if (dialogResult.HasOutputResult<EditNoteModel>())
                {
                    var editedModel = dialogResult.GetOutputResult<EditNoteModel>();
                    MapNotes(notes, editedModel.Notes);
                    MapDescription(descriptions, editedModel.Description);
                    // Tags may be null on entry; an empty list is created so the merged tags are
                    // kept on the caller's model.
                    editNoteModel.Tags ??= [];
                    MapTags(editNoteModel.Tags, editedModel.Tags);

                    var postSaveCommand = editNoteModel.PostSaveCommand;
                    if (postSaveCommand != null && postSaveCommand.CanExecute(null))
                    {
                        editNoteModel.PostSaveCommand.Execute(null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Editable-type target notes whose InternalId is absent from the source are removed, matches
    /// are updated with Action.Save, and unmatched source notes are added as the source objects
    /// themselves. Notes of other reference types are never removed. A null source changes nothing.
    /// </summary>
    private void MapNotes(IList<OrderNoteModel> targetOrderNoteModels, IList<OrderNoteModel> sourceOrderNoteModels)
    {
        if (sourceOrderNoteModels != null)
        {
            // ToList collects the removals first so the list is not modified while the query over
            // it is still being enumerated.
            foreach (var item in targetOrderNoteModels.Where(
            targetOrderNoteModel => targetOrderNoteModel.NoteReferenceType == NoteReferenceType.Header ||
                          targetOrderNoteModel.NoteReferenceType == NoteReferenceType.DetailAdded ||
                          targetOrderNoteModel.NoteReferenceType == NoteReferenceType.ReceivingHeader).ExceptBy(sourceOrderNoteModels, c => c.InternalId).ToList())
            {
                targetOrderNoteModels.Remove(item);
            }

            foreach (var sourceOrderNoteModel in sourceOrderNoteModels)
            {
                var targetOrderNoteModel = targetOrderNoteModels.FirstOrDefault(c => c.InternalId == sourceOrderNoteModel.InternalId);

                if (targetOrderNoteModel != null)
                {
                    Map(sourceOrderNoteModel, Action.Save, targetOrderNoteModel);
                }
                else
                {
                    // A newly added note marked ToAll gets all three audience flags set before it
                    // is added.
                    if (sourceOrderNoteModel.ToAll)
                    {
                        sourceOrderNoteModel.ToCustomer = sourceOrderNoteModel.ToVendor = sourceOrderNoteModel.Internal = true;
                    }

                    sourceOrderNoteModel.Changed = true;
                    targetOrderNoteModels.AddNote(sourceOrderNoteModel);
                }
            }
        }
    }

    /// <summary>
    /// Only updates descriptions already in the list; it never adds or removes, so a source
    /// description with no matching InternalId has no effect on the list.
    /// </summary>
    private static void MapDescription(IList<OrderDescriptionModel> description, IList<OrderDescriptionModel> models)
    {
        if (models != null && description != null)
        {
            foreach (var noteModel in models)
            {
                var orderDescription = description.FirstOrDefault(c => c.InternalId == noteModel.InternalId);
                Map(noteModel, orderDescription);
            }
        }
    }

    /// <summary>
    /// Same merge as for notes but over all tags: targets missing from the source are removed,
    /// matches get Id, Index and Text copied, and unmatched source tags are added as new TagModel
    /// objects.
    /// </summary>
    private void MapTags(IList<TagModel> targetTagModels, IList<TagModel> sourceTagModels)
    {
        if (sourceTagModels != null)
        {
            foreach (var item in targetTagModels.ExceptBy(sourceTagModels, x => x.InternalId).ToList())
            {
                targetTagModels.Remove(item);
            }

            foreach (var model in sourceTagModels)
            {
                var target = targetTagModels.FirstOrDefault(x => x.InternalId == model.InternalId);
                TagModel targetTag = MapTag(model, target);
                if (target == null)
                {
                    targetTagModels.Add(targetTag);
                }
            }
        }
    }

    private static TagModel MapTag(TagModel source, TagModel target)
    {
        target ??= new TagModel();
        target.Id = source.Id;
        target.Index = source.Index;
        target.Text = source.Text;
        return target;
    }
    /// <summary>
    /// Edit and Save convert audience flags in opposite directions: Edit turns customer, vendor and
    /// internal all true into ToAll true with the three cleared, while Save expands ToAll back into
    /// all three true. Both clear ToAll whenever the three flags are not all set. Action.None
    /// copies no audience flags.
    /// </summary>
    private static OrderNoteModel Map(OrderNoteModel source, Action action, OrderNoteModel target = null)
    {
        // Compared before Text is overwritten below; a freshly created target is never marked
        // Changed here.
        if (target != null && target.Text != source.Text)
        {
            target.Changed = true;
        }

        target ??= new OrderNoteModel();

        target.Id = source.Id;
        target.Text = source.Text;
        target.Index = source.Index;
        target.EntityId = source.EntityId;
        target.NeedAddToVendor = source.NeedAddToVendor;
        target.NoteReferenceType = source.NoteReferenceType;
        target.EntityType = source.EntityType;
        target.InternalId = source.InternalId;
        target.CreateDate = source.CreateDate;
        target.CreatedByName = source.CreatedByName;
        target.DoNotCopy = source.DoNotCopy;
        target.QuestionToCustomer = source.QuestionToCustomer;

        if (action == Action.Save)
        {
            if (source.ToAll)
            {
                target.ToCustomer = target.Internal = target.ToVendor = true;
                target.ToAll = false;
            }
            else
            {
                target.Internal = source.Internal;
                target.ToCustomer = source.ToCustomer;
                target.ToVendor = source.ToVendor;
                target.ToAll = false;
            }
        }
        else if (action == Action.Edit)
        {
            if (source.ToVendor && source.ToCustomer && source.Internal)
            {
                target.ToAll = true;
                target.ToCustomer = target.ToVendor = target.Internal = false;
            }
            else
            {
                target.Internal = source.Internal;
                target.ToCustomer = source.ToCustomer;
                target.ToVendor = source.ToVendor;
                target.ToAll = false;
            }
        }

        return target;
    }

    /// <summary>
    /// Copies description fields onto the target, or onto a new object when target is null, marking
    /// an existing target Changed when its text differs.
    /// </summary>
    private static OrderDescriptionModel Map(
        OrderDescriptionModel source,
        OrderDescriptionModel target = null)
    {
        if (target != null && target.Text != source.Text)
        {
            target.Changed = true;
        }

        target ??= new OrderDescriptionModel();

        target.Id = source.Id;
        target.Text = source.Text;
        target.Type = source.Type;
        target.DescriptionType = source.DescriptionType;
        target.InternalId = source.InternalId;
        target.IsCustomerDescriptionSet = source.IsCustomerDescriptionSet;
        target.Bold = source.Bold;
        target.Italic = source.Italic;
        target.Underlined = source.Underlined;
        return target;
    }

    /// <summary>
    /// Selects the flag conversion in the note Map: Edit for data going into the dialog, Save for
    /// data coming back.
    /// </summary>
    public enum Action
    {
        None,
        Edit,
        Save,
    }
}

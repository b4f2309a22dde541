using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models
{
    /// <summary>
    /// Parameters for the notes editor, passed between screens.
    /// </summary>
    public class EditNoteModel
    {
        /// <summary>
        ///     Business object type: invoice, order, item...
        /// </summary>
        public BusinessObjectType BusinessObjectType { get; set; }

        /// <summary>
        ///     Description entity.
        /// </summary>
        public IList<OrderDescriptionModel> Description { get; set; }

        /// <summary>
        ///     Notes
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes { get; set; }

        /// <summary>
        /// A command the caller supplies to run after notes are saved.
        /// </summary>
        public ICommand PostSaveCommand { get; set; }

        /// <summary>
        ///     Show tags block
        /// </summary>
        public bool ShowTags { get; set; }

        /// <summary>
        ///     Show descriptions block
        /// </summary>
        public bool ShowDescriptions { get; set; }

        /// <summary>
        ///     Tags
        /// </summary>
        public ObservableCollection<TagModel> Tags { get; set; }

        /// <summary>
        /// When true, the new note input is focused when the editor opens.
        /// </summary>
        public bool IsNewNoteFocused { get; set; }
        
        /// <summary>
        ///  Is header model or table model
        /// </summary>
        public bool IsHeader { get; set; }
        /// <summary>
        /// When true, the memo section is hidden.
        /// </summary>
        public bool HideMemo { get; set; }
    }
}

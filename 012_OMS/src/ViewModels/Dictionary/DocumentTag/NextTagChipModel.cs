using MireDex.Client.Attributes;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Dictionary.DocumentTag
{
    /// <summary>
    /// Selectable chip describing a tag by id, name and color; IsTerminal is carried as given.
    /// </summary>
    public class NextTagChipModel : NotificationObject
    {
        private bool _isSelected;

        public long Id { get; set; }

        public string Name { get; set; }

        public string Color { get; set; }

        public bool IsTerminal { get; set; }

        /// <summary>
        /// Read-only outside the class; nothing shown here sets the backing field.
        /// </summary>
        public bool IsSelected => _isSelected;
    }
}

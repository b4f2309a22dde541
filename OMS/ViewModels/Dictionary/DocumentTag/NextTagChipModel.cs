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
        /// Whether the chip is ticked; a change is raised so the editor can recount its selection.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }
}

/*
 * Builds a fixed catalogue of keyboard shortcut descriptions, grouped by area, for a settings
 * screen to display. Initialization fills SourceItems with four groups and copies their names into
 * Groups in the same order. It then sets SelectedGroup to the first name, and that setter filters
 * SourceItems into Items. SourceItems is the state the SelectedGroup setter reads, so it has to be
 * filled before any selection is made; a selection made earlier leaves Items empty. Groups and
 * Items are replaced as whole new collections through private setters rather than edited in place.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Shortcuts;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Settings;

/// <summary>
/// Lists the keyboard shortcuts by group. The data is built in code at initialization, and nothing
/// shown here binds these keys.
/// </summary>
public class KeyboardShortcutsViewModel : EditViewModel
{
    #region Fields

    /// <summary>
    /// Holds every group built during initialization and is null until then. Its setter is private,
    /// and within this class only InitializeInternal assigns it.
    /// </summary>
    private IList<KeyboardShortcutDto>? _sourceItems;
    /// <summary>
    /// Stays null until SelectedGroup is first set to a non-null value during initialization.
    /// </summary>
    private ObservableRangeCollection<KeyboardShortcutItemDto> _items;
    /// <summary>
    /// The last non-null group name that the SelectedGroup setter accepted. It stays null until
    /// initialization selects the first group.
    /// </summary>
    private string? _selectedGroup;
    /// <summary>
    /// Group names in SourceItems order, one entry per group, assigned once in InitializeInternal.
    /// It is null before that, so a view reading Groups earlier gets null rather than an empty
    /// list.
    /// </summary>
    private ObservableRangeCollection<string> _groups;

    #endregion

    #region Constructors

    /// <summary>
    /// Passes every dependency to the base edit view model and adds no logic of its own, so no
    /// shortcut data exists until InitializeInternal runs.
    /// </summary>
    public KeyboardShortcutsViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns the same constant id whatever viewParams holds, so this id never tells two instances
    /// apart.
    /// </summary>
    public override object GetHashId(ViewParams viewParams)
    {
        return string.Empty;
    }

    /// <summary>
    /// Same constant id as the overload above.
    /// </summary>
    public override object GetHashId()
    {
        return string.Empty;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Exposes the full grouped catalogue. The SelectedGroup setter reads this property but setting
    /// it does not touch Items, so assigning a new SourceItems does not refresh Items until a group
    /// is selected again.
    /// </summary>
    public IList<KeyboardShortcutDto>? SourceItems
    {
        get => _sourceItems;
        private set => SetAndRaisePropertyChanged(ref _sourceItems, value);
    }

    /// <summary>
    /// Holds only the shortcuts of the selected group. Each non-null selection assigns a new
    /// collection instead of clearing and refilling the old one, so a view learns of the change
    /// through the Items property notification and not through collection change events on the old
    /// instance.
    /// </summary>
    public ObservableRangeCollection<KeyboardShortcutItemDto> Items
    {
        get => _items;
        private set => SetAndRaisePropertyChanged(ref _items, value);
    }

    /// <summary>
    /// The group name drives which shortcuts appear in Items. The name is matched by exact,
    /// case-sensitive string equality against ShortcutsGroupName.
    /// </summary>
    public string? SelectedGroup
    {
        get => _selectedGroup;
        // The filter runs for every non-null value, including the current one, so setting the same
        // group name again still rebuilds Items from SourceItems.
        set
        {
            // A null value is ignored, so the previous selection and its Items stay in place. This
            // also covers FirstOrDefault on an empty Groups list.
            if(value != null)
            {
                // Items is replaced before SelectedGroup raises its change, so anything reacting
                // to SelectedGroup already sees the matching list. If two groups share a name,
                // SelectMany merges their items into one list. A null SourceItems yields an empty
                // list.
                Items = new ObservableRangeCollection<KeyboardShortcutItemDto>(SourceItems?.Where(x => x.ShortcutsGroupName == value).SelectMany(x => x.Items) ?? Enumerable.Empty<KeyboardShortcutItemDto>());
                // For example, with "Sale Order" the Where clause keeps the one group of that
                // name, and SelectMany yields its two entries in declared order: Marker Wizard
                // panel, then Pieces Per Unit pop-up. A name that matches no group gives an empty
                // Items list, but that name is still stored as the selection.
                SetAndRaisePropertyChanged(ref _selectedGroup, value);
            }
        }
    }

    /// <summary>
    /// The names a view offers for choosing a group. A value passed back to SelectedGroup has to be
    /// one of these exact strings, or Items comes out empty.
    /// </summary>
    public ObservableRangeCollection<string> Groups
    {
        get => _groups;
        private set => SetAndRaisePropertyChanged(ref _groups, value);
    }

    #endregion

    #region Private Methods

    #endregion


    #region Overrides

    /// <summary>
    /// Builds all data synchronously before any await. The order of steps is SourceItems, then
    /// Groups, then SelectedGroup, then the base initialization.
    /// </summary>
    protected override Task<bool> InitializeInternal()
    {

        // The display order of the groups is the order of this list. The key order within each
        // entry is the order in which the combination is shown. The same combination may appear in
        // different groups, for example Alt+N or Escape, because each group is shown on its own.
        SourceItems = new List<KeyboardShortcutDto>
        {
           GetGeneralShortcuts(),
           new KeyboardShortcutDto
           {
                ShortcutsGroupName = "Bill / PO / SO",
                Items = new List<KeyboardShortcutItemDto>
                {
                     new KeyboardShortcutItemDto
                    {
                        // This group has a single entry, so selecting it leaves Items with exactly
                        // one element.
                        CommandName = "Notes pop-up",
                        Keys = new List<KeyboardShortcutKeys>
                        {
                            KeyboardShortcutKeys.Alt,
                            KeyboardShortcutKeys.N,
                        }
                    }
                }
            },
            new KeyboardShortcutDto
            {
                ShortcutsGroupName = "Sale Order",
                Items = new List<KeyboardShortcutItemDto>
                {
                     new KeyboardShortcutItemDto
                    {
                        // The next entry, Pieces Per Unit pop-up, is the key Y with no modifier,
                        // so its Keys list has one element; entries of one key and of several keys
                        // sit in the same list.
                        CommandName = "Marker Wizard panel",
                        Keys = new List<KeyboardShortcutKeys>
                        {
                            KeyboardShortcutKeys.Alt,
                            KeyboardShortcutKeys.W ,
                        }
                    },
                     new KeyboardShortcutItemDto
                    {
                        CommandName = "Pieces Per Unit pop-up",
                        Keys = new List<KeyboardShortcutKeys>
                        {
                            KeyboardShortcutKeys.Y,
                        }
                    },
                }
            },
            GetPOSShortcuts()
        };

        // Groups mirrors SourceItems one to one, so a repeated group name would show up twice
        // here.
        var groups = SourceItems.Select(x => x.ShortcutsGroupName).ToList();
        // Groups is built from the list of names just projected from SourceItems, so both hold the
        // same names in the same order: General, Bill / PO / SO, Sale Order, Point of sale.
        Groups = new ObservableRangeCollection<string>(groups);
        // SourceItems must be assigned before this line, because the SelectedGroup setter filters
        // SourceItems. Selecting the first group here, General, fills Items for the first display.
        SelectedGroup = Groups.FirstOrDefault();
        

        // Runs only after SourceItems, Groups and SelectedGroup are in place, and the base task is
        // returned directly, so the success this method reports is whatever the base reports.
        return base.InitializeInternal();
    }

    /// <summary>
    /// General entries are reachable from anywhere. Ctrl+key opens a new edit form, and Alt+Ctrl
    /// with the same key opens the matching list, for example Ctrl+S and Alt+Ctrl+S.
    /// </summary>
    private KeyboardShortcutDto GetGeneralShortcuts()
    {
        // Builds a new group object on each call, so every initialization creates fresh entries
        // rather than sharing them between instances. The group has fifteen entries. Not every
        // Ctrl entry has an Alt+Ctrl list partner: Ctrl+E and Ctrl+R stand alone.
        return new KeyboardShortcutDto
        {
            ShortcutsGroupName = "General",
            Items = new List<KeyboardShortcutItemDto>
            {
                new KeyboardShortcutItemDto
                {
                    // Alt+Shift+F is the only three-key combination in this group that uses Shift;
                    // every other three-key entry here is Alt+Control with a letter.
                    CommandName = "Quick Search List form",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Shift,
                        KeyboardShortcutKeys.F,
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "New Sale Order edit form",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.S
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Sale Order List form",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.S
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "New Estimate Order edit form",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.E
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "New Purchase Order edit from",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.P
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Purchase Order List form",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.P
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Item Receipt edit  from",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.R
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "New Customer edit form",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.C
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Customer List form",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.C
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "New Inventory edit from",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.I
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Inventory Items tab on the Item list form",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.I
                    }
                },
                 new KeyboardShortcutItemDto
                {
                    CommandName = "New Vendor edit from",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.V
                    }
                },
                 new KeyboardShortcutItemDto
                {
                    CommandName = "Vendor List form",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Control,
                        KeyboardShortcutKeys.V
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Close Active window",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Escape,
                    }
                },
                 new KeyboardShortcutItemDto
                {
                    CommandName = "Open Apply Tags pop-up",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.T
                    }
                },
            }
        };
    }

    /// <summary>
    /// In the point-of-sale group, Plus on its own and Alt+Plus are separate entries with different
    /// commands.
    /// </summary>
    private KeyboardShortcutDto GetPOSShortcuts()
    {
        // Built as the last of the four groups, with twenty entries. Some combinations here differ
        // only by one modifier, such as Alt+R for Return Mode and Alt+Shift+R for the Rep field.
        // Because of this, a Keys list has to keep every modifier to tell such entries apart.
        return new KeyboardShortcutDto
        {
            ShortcutsGroupName = "Point of sale",
            Items = new List<KeyboardShortcutItemDto>
            {
                new KeyboardShortcutItemDto
                {
                    // Entries in this group mix modifier combinations with bare keys such as F2,
                    // F3, Plus and Escape, and each bare key is a Keys list of one element.
                    CommandName = "Leave Current Sale pop-up",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Delete
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Load Orders tab",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Page_Up
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Load Drafts tab",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Page_Down
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Load Credit Hold tab",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Z
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Return Mode",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.R
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Save Order",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.S
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Put On Hold",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.H
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Print Last Receipt",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.P
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Open current Item edit form",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.I
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Cash Payment",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.F2
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Credit Card Payment",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.F3
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Customer list form",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Shift,
                        KeyboardShortcutKeys.C
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Cursor is in Customer field",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.N
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Cursor is in Scan Item field",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.F
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Cursor is in Rep field",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Shift,
                        KeyboardShortcutKeys.R
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Remove Item",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.D
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Increase Item Qty",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Plus
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Decrease Item Qty",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Alt,
                        KeyboardShortcutKeys.Minus
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Fill Cash Payment Amount",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                       KeyboardShortcutKeys.Plus
                    }
                },
                new KeyboardShortcutItemDto
                {
                    CommandName = "Close Window",
                    Keys = new List<KeyboardShortcutKeys>
                    {
                        KeyboardShortcutKeys.Escape
                    }
                }
            }
        };
    }
    #endregion
}

/*
 * A WPF user control that shows a summary of an order's notes, its primary description and its
 * tags, and starts note and description edits through commands. The bound note collection,
 * description list, tags and display flags arrive as dependency properties, and change callbacks
 * on NoteModels, Description, TagModels and PrimaryDescriptionText drive the control's state. When
 * the note collection is set or changes, the notes are renumbered, the tooltip is rebuilt with
 * PrintNotes, a per-reference-type summary feeds NotesControl, and the first Order and Memo notes
 * are picked while Description is null. Subscriptions use CollectionChangedEventManager and each
 * note's WeakPropertyChanged; they are dropped on Unloaded and restored on Loaded, which then
 * forces a Reset refresh.
 */
using OMS.Shared.Common.Enums;
using OMS.Domain.Models;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.View.Core.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using OMS.Domain.Enums;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Extensions;
using RoutedEventArgs = System.Windows.RoutedEventArgs;

namespace OMS.Controls.NoteOrder
{
    /// <summary>
    /// Interaction logic for NoteOrderControl.xaml
    /// </summary>
    public partial class NoteOrderControl : UserControl, INoteOrderControl
    {
        #region DependencyProperties
        public static readonly DependencyProperty ControlBrushProperty =
            DependencyProperty.Register("ControlBrush", typeof(Brush), typeof(NoteOrderControl),
            new PropertyMetadata(null));

        /// <summary>
        /// Filled from the note collection with the first Order note, and set to null whenever
        /// Description is non-null or when a new Description or TagModels list arrives.
        /// </summary>
        public static readonly DependencyProperty OrderNoteModelProperty =
            DependencyProperty.Register("OrderNoteModel", typeof(OrderNoteModel), typeof(NoteOrderControl),
            new PropertyMetadata(null));

        /// <summary>
        /// Holds the first Memo note only while Description is null; OnEditButtonClick refreshes
        /// OrderNoteModel but leaves this value as it was.
        /// </summary>
        public static readonly DependencyProperty OrderMemoModelProperty =
            DependencyProperty.Register("OrderMemoModel", typeof(OrderNoteModel), typeof(NoteOrderControl),
            new PropertyMetadata(null));

        /// <summary>
        /// Registered under the name ShowEditIcon, and it backs the ShowEditIcon wrapper; the
        /// default is true.
        /// </summary>
        public static readonly DependencyProperty ShowTimeSelectorProperty =
            DependencyProperty.Register("ShowEditIcon", typeof(bool), typeof(NoteOrderControl),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Passed into the edit dialog model by OnEditButtonClick; the default is false.
        /// </summary>
        public static readonly DependencyProperty ShowTagsProperty =
            DependencyProperty.Register("ShowTags", typeof(bool), typeof(NoteOrderControl),
                new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsHeaderProperty =
            DependencyProperty.Register("IsHeader", typeof(bool), typeof(NoteOrderControl),
                new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty CanEditDescriptionProperty =
            DependencyProperty.Register("CanEditDescription", typeof(bool), typeof(NoteOrderControl),
                new FrameworkPropertyMetadata(false));
        
        /// <summary>
        /// When false, every summary rebuild puts an Internal entry first, counting the notes whose
        /// Internal flag is set; the default is true.
        /// </summary>
        public static readonly DependencyProperty ShowDescriptionsProperty =
            DependencyProperty.Register("ShowDescriptions", typeof(bool), typeof(NoteOrderControl),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// OnNotesChanged wires and summarizes the new collection, then detaches the old one.
        /// </summary>
        public static readonly DependencyProperty NoteModelsProperty =
            DependencyProperty.Register("NoteModels", typeof(ObservableCollection<OrderNoteModel>), typeof(NoteOrderControl),
                new PropertyMetadata(null, OnNotesChanged));

        /// <summary>
        /// OnTagsChanged binds a new non-null collection to TagsControl.
        /// </summary>
        public static readonly DependencyProperty TagModelsProperty =
            DependencyProperty.Register("TagModels", typeof(ObservableCollection<TagModel>), typeof(NoteOrderControl),
                new PropertyMetadata(null, OnTagsChanged));

        public static readonly DependencyProperty EditableNoteReferenceTypeProperty =
            DependencyProperty.Register("EditableNoteReferenceType", typeof(NoteReferenceType), typeof(NoteOrderControl),
                new PropertyMetadata(default(NoteReferenceType)));

        public static readonly DependencyProperty EditButtonVerticalAlignmentProperty =
            DependencyProperty.Register("EditButtonVerticalAlignment", typeof(VerticalAlignment), typeof(NoteOrderControl),
                new PropertyMetadata(VerticalAlignment.Top));

        public static readonly DependencyProperty TextBoxStyleVisibilityProperty =
            DependencyProperty.Register("TextBoxStyleVisibility", typeof(Visibility), typeof(NoteOrderControl),
                new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Works as both display and input: setting it to non-null text that differs from the
        /// ShowAsDefault description's text saves that text through EditDescriptionCommand in
        /// PrimaryDescriptionChangedCallback.
        /// </summary>
        public static readonly DependencyProperty PrimaryDescriptionTextProperty =
            DependencyProperty.Register("PrimaryDescriptionText", typeof(string), typeof(NoteOrderControl),
                new PropertyMetadata(null, PrimaryDescriptionChangedCallback));

        /// <summary>
        /// Handed on to both the note edit model and the description edit model.
        /// </summary>
        public static readonly DependencyProperty PostSaveCommandProperty = 
            DependencyProperty.Register("PostSaveCommand", typeof(ICommand), typeof(NoteOrderControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof(ControlMode), typeof(NoteOrderControl),
                new PropertyMetadata(ControlMode.Default));
            
        /// <summary>
        /// A non-null list makes every summary rebuild set OrderNoteModel and OrderMemoModel to
        /// null.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(List<OrderDescriptionModel>), typeof(NoteOrderControl),
                new PropertyMetadata(null, OnDescriptionChanged));
            
        /// <summary>
        /// The value Property hides the memo in the note edit dialog; the value is also copied into
        /// the description edit model.
        /// </summary>
        public static readonly DependencyProperty BusinessObjectTypeProperty =
            DependencyProperty.Register("BusinessObjectType", typeof(BusinessObjectType), typeof(NoteOrderControl),
                new PropertyMetadata(BusinessObjectType.None));
            
        /// <summary>
        /// Typed as int? so a binding can set it to null; the default is 10.
        /// </summary>
        public static readonly DependencyProperty DisplayMaxLinesProperty =
            DependencyProperty.Register("DisplayMaxLines", typeof(int?), typeof(NoteOrderControl),
                new PropertyMetadata(10));

        #endregion


        #region Constructor
        /// <summary>
        /// Loaded and Unloaded are wired here, and each handler removes itself when it runs and adds the other back.
        /// </summary>
        public NoteOrderControl()
        {
            // InitializeComponent creates the named elements NotesControl and TagsControl that the
            // handlers below write to.
            InitializeComponent();
            Unloaded += NoteOrderControl_Unloaded;
            // Loaded is added once here; after that, NoteOrderControl_Unloaded adds it back on
            // each unload.
            Loaded += NoteOrderControlLoaded;
        }
       public ICommand PostSaveCommand
        {
            get => (ICommand)GetValue(PostSaveCommandProperty);
            set => SetValue(PostSaveCommandProperty, value);
        }
        public string PrimaryDescriptionText
            {
                get => (string)GetValue(PrimaryDescriptionTextProperty);
                set => SetValue(PrimaryDescriptionTextProperty, value);
            }
            /// <summary>
            /// Displays the order note
            /// </summary>
            public OrderNoteModel OrderNoteModel
            {
                get { return (OrderNoteModel)GetValue(OrderNoteModelProperty); }
                set { SetValue(OrderNoteModelProperty, value); }
            }
            /// <summary>
            /// Displays the memo note
            /// </summary>
            public OrderNoteModel OrderMemoModel
            {
                get { return (OrderNoteModel)GetValue(OrderMemoModelProperty); }
                set { SetValue(OrderMemoModelProperty, value); }
            }

            public BusinessObjectType BusinessObjectType
            {
                get => (BusinessObjectType)GetValue(BusinessObjectTypeProperty);
                set => SetValue(BusinessObjectTypeProperty, value);
            }

            public List<OrderDescriptionModel> Description
            {
                get => (List<OrderDescriptionModel>)GetValue(DescriptionProperty!);
                set => SetValue(DescriptionProperty!, value);
            }

            public Visibility TextBoxStyleVisibility
            {
                get => (Visibility)GetValue(TextBoxStyleVisibilityProperty);
                set => SetValue(TextBoxStyleVisibilityProperty, value);
            }

            public VerticalAlignment EditButtonVerticalAlignment
            {
                get => (VerticalAlignment)GetValue(EditButtonVerticalAlignmentProperty);
                set => SetValue(EditButtonVerticalAlignmentProperty, value);
            }

            public ObservableCollection<OrderNoteModel> NoteModels
            {
                get => (ObservableCollection<OrderNoteModel>)GetValue(NoteModelsProperty);
                set => SetValue(NoteModelsProperty, value);
            }

            public ObservableCollection<TagModel> TagModels
            {
                get => (ObservableCollection<TagModel>)GetValue(TagModelsProperty);
                set => SetValue(TagModelsProperty, value);
            }

            public NoteReferenceType EditableNoteReferenceType
            {
                get => (NoteReferenceType)GetValue(EditableNoteReferenceTypeProperty);
                set => SetValue(EditableNoteReferenceTypeProperty, value);
            }

            /// <summary>
            /// Reads and writes through ShowTimeSelectorProperty.
            /// </summary>
            public bool ShowEditIcon
            {
                get => (bool)GetValue(ShowTimeSelectorProperty);
                set => SetValue(ShowTimeSelectorProperty, value);
            }

            public bool ShowTags
            {
                get => (bool)GetValue(ShowTagsProperty);
                set => SetValue(ShowTagsProperty, value);
            }

            public bool IsHeader
            {
                get => (bool)GetValue(IsHeaderProperty);
                set => SetValue(IsHeaderProperty, value);
            }

            public bool CanEditDescription
            {
                get => (bool)GetValue(CanEditDescriptionProperty);
                set => SetValue(CanEditDescriptionProperty, value);
            }

            public bool ShowDescriptions
            {
                get => (bool)GetValue(ShowDescriptionsProperty);
                set => SetValue(ShowDescriptionsProperty, value);
            }

            public Brush ControlBrush
            {
                get { return (Brush)GetValue(ControlBrushProperty); }
                set { SetValue(ControlBrushProperty, value); }
            }
            
            public ControlMode Mode
            {
                get => (ControlMode)GetValue(ModeProperty);
                set => SetValue(ModeProperty, value);
            }
            
            public int? DisplayMaxLines
            {
                get => (int?)GetValue(DisplayMaxLinesProperty);
                set => SetValue(DisplayMaxLinesProperty, value);
            }
            #endregion

           
            #region Private Event Handlers
            /// <summary>
            /// The new collection is wired and summarized before the old collection's handler is
            /// removed. A null new value leaves the summary, tooltip and selected notes at their
            /// previous values.
            /// </summary>
            private static void OnNotesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                var notesControl = (NoteOrderControl)d;
                if (e.NewValue is ObservableCollection<OrderNoteModel> observableCollection)
                {
                    // The weak event manager keeps the collection from holding this control alive;
                    // the Unloaded handler removes this same subscription.
                    CollectionChangedEventManager.AddHandler(observableCollection, notesControl.CollectionChangedHandler);

                    // GroupAndSetNoteIndexes runs before the tooltip and summary are built from
                    // the collection.
                    observableCollection.GroupAndSetNoteIndexes();
                    // NoteModels already returns the new collection when this callback runs. A
                    // blank result sets the tooltip to null, so no empty tooltip appears.
                    var toolTip = notesControl.NoteModels?.PrintNotes();
                    notesControl.ToolTip = !string.IsNullOrWhiteSpace(toolTip) ? toolTip : null;

                    foreach (var model in observableCollection)
                    {
                        // Each note's property changes refresh the tooltip and the primary
                        // description text through PropertyChangedEventHandler.
                        model.WeakPropertyChanged.Add(notesControl.PropertyChangedEventHandler);
                    }
                    
                    // Builds one entry per NoteReferenceType, named with GetEnumDescription; Count
                    // is null for a group of one and the group size otherwise. Example: two Order
                    // notes and one Memo give Order with 2 and Memo with null.
                    var notes = observableCollection
                        .GroupBy(c => c.NoteReferenceType)
                        .Select(c => new NoteInfo
                        {
                            Name = c.Key.GetEnumDescription(),
                            Count = c.Count() <= 1 ? null : c.Count()
                        })
                        .ToList();

                    // Example: with three notes and none marked Internal, this entry gets Count 0,
                    // and the filter below drops it.
                    if (!notesControl.ShowDescriptions)
                    {
                        notes.Insert(0, new NoteInfo
                        {
                            Name = "Internal",
                            Count = observableCollection.Count(x => x.Internal)
                        });
                    }

                    // Entries with a null count are kept and entries with 0 are dropped; only the
                    // Internal entry can be 0. Where is deferred, so the filter runs when
                    // NotesControl enumerates it.
                    notesControl.NotesControl.ItemsSource = notes.Where(x => x.Count is null or > 0);

                    // FirstOrDefault yields null when there is no Order note, which clears the
                    // displayed note.
                    notesControl.OrderNoteModel = notesControl.Description is null
                        ? observableCollection.FirstOrDefault(c => c.NoteReferenceType == NoteReferenceType.Order)
                        : null;
                    notesControl.OrderMemoModel = notesControl.Description is null
                        ? observableCollection.FirstOrDefault(c => c.NoteReferenceType == NoteReferenceType.Memo)
                        : null;
                }

                // Only the collection handler is removed here; per-note subscriptions on the old
                // collection stay in place.
                if (e.OldValue is ObservableCollection<OrderNoteModel> oldCollection)
                {
                    CollectionChangedEventManager.RemoveHandler(oldCollection, notesControl.CollectionChangedHandler);
                }
            }

            /// <summary>
            /// Stops an unloaded control from reacting to note and collection changes; the Loaded
            /// handler restores the subscriptions and catches up.
            /// </summary>
            private void NoteOrderControl_Unloaded(object sender, RoutedEventArgs e)
            {
                // The handler removes itself until the next load adds it back.
                Unloaded -= NoteOrderControl_Unloaded;
                Loaded += NoteOrderControlLoaded;
                
                // The handlers have already been swapped above, so returning on a null collection
                // still leaves the load and unload cycle intact.
                if (NoteModels is null)
                    return;

                CollectionChangedEventManager.RemoveHandler(NoteModels, control.CollectionChangedHandler);

                foreach (var model in NoteModels)
                {
                    model.WeakPropertyChanged.Remove(PropertyChangedEventHandler);
                }
            }

            /// <summary>
            /// Unsubscribes itself, re-adds the Unloaded handler and restores the note subscriptions.
            /// </summary>
            private void NoteOrderControlLoaded(object sender, RoutedEventArgs e)
            {
                // Removing Unloaded before adding it keeps a single subscription, because the
                // constructor already added one before the first load.
                Loaded -= NoteOrderControlLoaded;
                Unloaded -= NoteOrderControl_Unloaded;
                Unloaded += NoteOrderControl_Unloaded;

                if (NoteModels is null)
                    return;

                // Remove-then-add keeps a single collection subscription, since OnNotesChanged may
                // already have added one for this collection.
                CollectionChangedEventManager.RemoveHandler(NoteModels, CollectionChangedHandler);
                CollectionChangedEventManager.AddHandler(NoteModels, CollectionChangedHandler);
                foreach (var model in NoteModels)
                {
                    // The same remove-then-add pattern keeps a single subscription per note.
                    model.WeakPropertyChanged.Remove(PropertyChangedEventHandler);
                    model.WeakPropertyChanged.Add(PropertyChangedEventHandler);
                }

                // A Reset event carries no NewItems, so this call only rebuilds indexes, the
                // tooltip, the summary and the selected notes, catching up on changes made while
                // the control was unloaded.
                CollectionChangedHandler(NoteModels, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            
            /// <summary>
            /// Runs on any property change of a subscribed note or of the ShowAsDefault
            /// description, and it ignores which property changed. The text re-read here equals the
            /// description's text, so PrimaryDescriptionChangedCallback returns early and no edit
            /// starts.
            /// </summary>
            private void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs args)
            {
                var toolTip = control.NoteModels?.PrintNotes();
                control.ToolTip = !string.IsNullOrWhiteSpace(toolTip) ? toolTip : null;
                control.PrimaryDescriptionText = control.Description?.FirstOrDefault(c => c.ShowAsDefault)?.Text;
            }
            
            /// <summary>
            /// The sender collection, not the NoteModels property, is renumbered and summarized.
            /// The summary logic matches OnNotesChanged.
            /// </summary>
            private void CollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs args)
            {
                var notes = (ObservableCollection<OrderNoteModel>)sender;

                // A Reset or Remove event has no NewItems; only added notes get a property
                // subscription here.
                if (args.NewItems is not null)
                {
                    foreach (OrderNoteModel model in args.NewItems)
                    {
                        model.WeakPropertyChanged.Add(PropertyChangedEventHandler);
                    }
                }

                notes.GroupAndSetNoteIndexes();
                
                var toolTip = control.NoteModels?.PrintNotes();
                control.ToolTip = !string.IsNullOrWhiteSpace(toolTip) ? toolTip : null;

                // One entry per reference type; a group of one gets a null Count.
                var noteInfos = notes
                            .GroupBy(c => c.NoteReferenceType)
                            .Select(c => new NoteInfo
                            {
                                Name = c.Key.GetEnumDescription(),
                                Count = c.Count() <= 1 ? null : c.Count()
                            })
                            .ToList();

                // The Internal entry is added only when descriptions are hidden, and it is
                // filtered out below when its count is 0.
                if (!ShowDescriptions)
                {
                    noteInfos.Insert(0, new NoteInfo
                    {
                        Name = "Internal",
                        Count = notes.Count(x => x.Internal)
                    });
                }

                control.NotesControl.ItemsSource = noteInfos.Where(x => x.Count is null or > 0);
                // Both selections stay null while a Description list is set.
                control.OrderNoteModel = control.Description is null
                    ? notes.FirstOrDefault(c => c.NoteReferenceType == NoteReferenceType.Order)
                    : null;
                control.OrderMemoModel = control.Description is null
                    ? notes.FirstOrDefault(c => c.NoteReferenceType == NoteReferenceType.Memo)
                    : null;
            }

            /// <summary>
            /// Builds an EditNoteModel from the current property values and runs EditNoteCommand.
            /// After Execute returns, the summary, tags and primary description are refreshed from
            /// the same collections that were handed to it.
            /// </summary>
            void OnEditButtonClick(object sender, RoutedEventArgs e)
            {
                // This keeps the edit model from ever receiving a null Tags. Assigning a new
                // collection also runs OnTagsChanged, which binds it to TagsControl and clears
                // OrderNoteModel.
                TagModels ??= new ObservableCollection<TagModel>();
                
                // ToArray hands the edit model a new array, so it cannot add or remove entries of
                // the bound list, although the description objects themselves are shared.
                var vM = new EditNoteModel
                {
                    Notes = NoteModels,
                    Description = Description?.ToArray(),
                    BusinessObjectType = BusinessObjectType,
                    PostSaveCommand = PostSaveCommand,
                    ShowTags = ShowTags,
                    ShowDescriptions = ShowDescriptions,
                    Tags = TagModels,
                    IsHeader = IsHeader,
                    HideMemo = BusinessObjectType == BusinessObjectType.Property
                };

                var command = new EditNoteCommand();
                command.Execute(vM);

                // Unlike CollectionChangedHandler, this refresh does not renumber the notes or
                // touch the tooltip, and it updates OrderNoteModel but not OrderMemoModel.
                if (NoteModels is not null)
                {
                    var notes = NoteModels
                            .GroupBy(c => c.NoteReferenceType)
                            .Select(c => new NoteInfo
                            {
                                Name = c.Key.GetEnumDescription(),
                                Count = c.Count() <= 1 ? null : c.Count()
                            })
                            .ToList();

                    if (!ShowDescriptions)
                    {
                        notes.Insert(0, new NoteInfo
                        {
                            Name = "Internal",
                            Count = NoteModels.Count(x => x.Internal)
                        });
                    }

                    control.NotesControl.ItemsSource = notes.Where(x => x.Count is null or > 0);
                    control.OrderNoteModel = control.Description is null
                        ? NoteModels.FirstOrDefault(c => c.NoteReferenceType == NoteReferenceType.Order)
                        : null;
                }

                if (TagModels is not null)
                {
                    // Clearing ItemsSource first makes TagsControl rebuild from the same TagModels
                    // instance; assigning the same reference again would not refresh it.
                    control.TagsControl.ItemsSource = null;
                    control.TagsControl.ItemsSource = TagModels;
                }
                
                // This text matches the ShowAsDefault description, so
                // PrimaryDescriptionChangedCallback returns without starting another edit.
                control.PrimaryDescriptionText = control.Description?.FirstOrDefault(c => c.ShowAsDefault)?.Text;
            }

            /// <summary>
            /// Only the ShowAsDefault entry of the new list gets a property subscription, so edits
            /// to its text come back through PropertyChangedEventHandler. A null Description leaves
            /// the control as it was.
            /// </summary>
            private static void OnDescriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                var descriptionControl = (NoteOrderControl)d;
                if (e.NewValue is List<OrderDescriptionModel> value)
                {
                    // XAML binding becomes unreliable when a boolean is toggled twice, with the first time updating a bound VM and the second time updating back to the original value (bug I could not be bothered to find the cause of). 
                    // This line ensures that the first time around, the toggle binding gets updated as well. 
                    descriptionControl.OrderNoteModel = null;

                    var description = value.FirstOrDefault(c => c.ShowAsDefault);
                    description?.WeakPropertyChanged.Add(descriptionControl.PropertyChangedEventHandler);
                    // When no entry is ShowAsDefault, this sets the text to null, which
                    // PrimaryDescriptionChangedCallback ignores.
                    descriptionControl.PrimaryDescriptionText = description?.Text;
                }
            }

            private static void OnTagsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                var noteOrderControl = (NoteOrderControl)d;
                // A null collection leaves TagsControl bound to its previous source.
                if (e.NewValue is ObservableCollection<TagModel> value)
                {
                    noteOrderControl.OrderNoteModel =
                        null; // See comment in OnDescriptionChanged method for explanation.

                    noteOrderControl.TagsControl.ItemsSource = value;
                }
            }

            /// <summary>
            /// Saves the primary description: EditDescriptionCommand runs only when the new text is
            /// non-null, differs from the ShowAsDefault description's text, and that description
            /// exists. Example: the description text is A and B is typed, so the command runs with
            /// NewDescription B and that description's InternalId; setting A back returns early.
            /// </summary>
            private static void PrimaryDescriptionChangedCallback(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
            {
                var descriptionControl = (NoteOrderControl)d;
                var primaryDescription = descriptionControl.Description?.FirstOrDefault(c => c.ShowAsDefault);
                if (descriptionControl.PrimaryDescriptionText is null ||
                    (primaryDescription?.Text == descriptionControl.PrimaryDescriptionText))
                    return;

                // Without a ShowAsDefault entry there is no InternalId to address, so the typed
                // text is not saved.
                if (primaryDescription is null)
                    return;

                // Descriptions receives a new array of the same description objects, alongside the
                // id of the entry being replaced.
                var viewModel = new EditDescriptionModel
                {
                    Descriptions = descriptionControl.Description?.ToArray(),
                    InternalId = primaryDescription.InternalId,
                    NewDescription = descriptionControl.PrimaryDescriptionText,
                    BusinessObjectType = descriptionControl.BusinessObjectType,
                    PostSaveCommand = descriptionControl.PostSaveCommand
                };
                var command = new EditDescriptionCommand();
                command.Execute(viewModel);
            }
            #endregion
    }
}

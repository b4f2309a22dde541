/*
 * Holds one business object type's choice of default measure within a unit-of-measure set. The
 * parent edit view model creates one per row, sets ParentViewModel and Model, and fills Measures
 * with its enabled measures through ReloadOrderMeasures. The Model.Id of SelectedMeasure is what
 * the parent saves as that type's unit.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.UnitOfMeasure
{
    public class UnitOfMeasureSetOrderDefaultViewModel : EditViewModel<UnitOfMeasureSetOrderDefaultDto>
    {
        private UnitOfMeasureSetMeasureViewModel _selectedMeasure;
        private ObservableCollection<UnitOfMeasureSetMeasureViewModel> _measures;

        public UnitOfMeasureSetOrderDefaultViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// Set by the parent when it creates the row.
        /// </summary>
        public UnitOfMeasureSetEditViewModel ParentViewModel { get; set; }

        public ObservableCollection<UnitOfMeasureSetMeasureViewModel> Measures
        {
            get { return _measures; }
            set
            {
                Set(ref _measures, value);
            }
        }

        /// <summary>
        /// Read-only and taken from Model, so Model must be assigned before this is read.
        /// </summary>
        public UnitOfMeasureBusinessObjectType Type
        {
            get { return Model.Type; }
        }

        /// <summary>
        /// The parent sets this on load, delete, reload and default-unit change.
        /// </summary>
        public UnitOfMeasureSetMeasureViewModel SelectedMeasure
        {
            get { return _selectedMeasure; }
            set
            {
                Set(ref _selectedMeasure, value);
            }
        }
    }
}

/*
 * Shows a list of damage types filtered by name. The Name property is copied into the filter when
 * a search runs. A message announcing a newly added damage type triggers a reload without waiting
 * for it to finish. Deletion stops if the service reports the type is in use, then asks for
 * confirmation. It removes the row locally only when the server delete succeeds, and always
 * finishes with the base delete.
 */
using MireDex.Client.Utils;

using Microsoft.VisualStudio.Threading;

using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.View.Core.UserControls.Base;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dictionary.DamageType
{
    public class DamageTypeListViewModel : ListViewModel<NameDto, NameFilter, NameDto>
    {
        #region [ Constructors ]

        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Kept under its concrete type for IsInUse and a Delete that returns success, which this
        /// class checks before touching Items.
        /// </summary>
        private readonly DamageTypeService _service;
        #endregion
        public DamageTypeListViewModel(ViewParams viewParams, DamageTypeService service
            , NavigationManager navigationManager,
            OMS.Utils.Helpers.Messenger.Messenger messenger,
            NavigationExplorer navigationExplorer, OMS.ViewModels.Core.Helpers.MessageDialog messageDialog
                                    ) : base(viewParams, service, navigationManager, messenger)
        {
            _service = service;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
        }

        #region [ Properties ]

        private string _name;
        public string Name { get => _name; set => SetProperty(ref _name, value); }

        #endregion

        #region [ Methods ]
        protected override Task<bool> InitializeInternal()
        {
            // Subscribes during initialization; the received NameDto is ignored and only starts a
            // reload that is not awaited.
            Messenger.Register<NameDto>(EventMessageTypes.AddedDamageType, AddedNewModel, this);

            return base.InitializeInternal();
        }

        protected void AddedNewModel(NameDto value) => base.RefreshData().Forget();

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // Only the name reaches the filter, and it is set after the base step.
            Filter.Name = Name;
        }

        protected override IEnumerable<NameDto> MapSearchResultToItems(IEnumerable<NameDto> items) => items;
        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowDamageTypeEdit();
        }

        /// <summary>
        /// The reload is started but not awaited, so the returned task is already complete before
        /// the new data arrives.
        /// </summary>
        protected override Task ClearFilter()
        {
            Name = null;
            RefreshData().Forget();
            return Task.CompletedTask;
        }

        protected override async Task Delete()
        {
            // Without a selected item that has an Id, nothing happens, so no service call or
            // dialog is shown.
            if (SelectedModel?.Id == null)
                return;
            if (await _service.IsInUse(SelectedModel.Id.Value))
            {
                // This is an informational notice, and the item stays in the list.
                _messageDialog.Show(OMS.Resources.Dictionary.m_GradeOfDamageIsUsed, MessageType.Info);

                return;
            }

            // Only an explicit No cancels the deletion.
            var result = _messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, System.Windows.MessageBoxButton.YesNo);
            if (result == System.Windows.MessageBoxResult.No)
                return;

            // The row leaves Items only on reported success; base.Delete runs whether or not the
            // server delete succeeded.
            if (await _service.Delete(SelectedModel.Id.Value))
            {
                Items.Remove(SelectedModel);
            }
            await base.Delete();
        }
        #endregion
    }
}

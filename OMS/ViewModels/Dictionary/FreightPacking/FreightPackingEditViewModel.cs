/*
 * Creates, edits or copies one freight packing entry. View parameters give an optional id and,
 * under one shared key, either a preselected packing type or an input model with a name and a
 * warehouse. A new entry takes the input model's values and the preselected type, and applying
 * that type locks it. Each name change rechecks uniqueness on the server. Saving either copies or
 * saves through FreightPackingService, depending on a window flag, and gives the returned id to
 * the window.
 */
using OMS.Attributes;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Extensions;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Domain.Models.TransferOrder;

namespace OMS.ViewModels.Dictionary.FreightPacking;

public class FreightPackingEditViewModel:EditViewModel<FreightPackingDto>
{

     public FreightPackingEditViewModel(IValidationManager validationManager,ViewParams viewParams,NavigationManager navigationManager,Messenger messenger,FreightPackingService service) : base(validationManager,viewParams, navigationManager, messenger)
     {
          _service = service;
     }
     private readonly FreightPackingService _service;
     
     private FreightPackingType? _preselectedType;

     /// <summary>
     /// Mapped onto the model only when the entry is new.
     /// </summary>
     private FreightPackingEditInputModel? _inputModel;

     /// <summary>
     /// Set to true when a preselected type is applied to a new entry.
     /// </summary>
     public bool LockType { get; set; }

     private bool _isNameUnique;

     public bool IsNameUnique {
          get =>  _isNameUnique;
          private set => _isNameUnique = value;
     }
     [RequiredRule(Order = 0)]
     [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
     [StringLengthRule(100, Order = 2)]
     public string Name
     {
          get => Model.Name;
          set
          {
               SetProperty(() => Name, () => Model.Name, Model, value);
               ValidateNameUnique();
          }
     }
     
     public List<FreightPackingType?> Types { get; set; }

     [RequiredRule]
     public FreightPackingType? Type { get => Model.Type; set => SetProperty(() => Type, () => Model.Type, Model, value); }

     public decimal? MaxWeight => Model.MaxWeight;
     
     public DateTime? ExpirationDate => Model.ExpirationDate;
     
     protected override void InitViewParamsInternal()
     {
          Id = ViewParams.Get<long?>("Id");

          // The same key is tested for two types, so whichever one the caller passed is picked up
          // and the other field stays null.
          if (ViewParams.HasValue<FreightPackingType>("InputParameter"))
          {
               _preselectedType = ViewParams.Get<FreightPackingType>("InputParameter");

          }

          if (ViewParams.HasValue<FreightPackingEditInputModel>("InputParameter")) {
               _inputModel = ViewParams.Get<FreightPackingEditInputModel>("InputParameter");
          }
     }

     protected override async Task<bool> InitializeInternal() {
          if (Id is null) {
               
               if (_inputModel != null) {
                    ModelMapper.Map(_inputModel, Model);
               }
          }
          else {
               Model = await _service.Load(Id.Value);
          }
         

          // Three types are left out of the pick list. The values are cast to nullable to match
          // Type.
          Types = Enum.GetValues(typeof(FreightPackingType)).Cast<FreightPackingType?>().Where(x => x != FreightPackingType.CardboardFlat && x != FreightPackingType.None && x != FreightPackingType.CardboardFlatPallet).ToList();
          
          await base.InitializeInternal();

          // Applied only after base initialization and only for a new entry, so a loaded entry
          // keeps its own type.
          if (Id is null && _preselectedType != null) {
               Model.Type = _preselectedType;

               LockType = true;
          }

          ValidateNameUnique();

          return true;
     }
     
     private async void ValidateNameUnique() {
          if (string.IsNullOrEmpty(Name)) {
               IsNameUnique = true;
          }
          else {
               // Only the name and Id are sent. Id is null for a new entry.
               IsNameUnique =  await _service.IsNameUnique(Name, Id);
          }

          Validate(() => Name);
          RaiseCanExecuteChanged();
     }

     /// <inheritdoc />
     protected override async Task<bool> Save(BaseChildControl window)
     {
          // A copy action always creates through CopyFreightPacking; otherwise Save stores a new
          // entry or the changes of an existing one.
          var savedId = window.GetGuiParameters("IsMultipleCopyAction") ? await _service.CopyFreightPacking(Model) : await _service.Save(Model);

          // The id is passed on without a null check, and the save reports success in every case.
          window.SetGuiParameters("saved-id", savedId);


          return true;
     }
}

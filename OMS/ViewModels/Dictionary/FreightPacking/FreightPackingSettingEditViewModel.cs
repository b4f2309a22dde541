/*
 * Edits one freight packing setting, identified by a Guid passed as the "Id" view parameter.
 * Initialization fills the type and PDF layout pick lists from their enums, loads the setting when
 * a Guid is given, and checks the name against the server. Name edits repeat that check without
 * waiting for it. Saving either copies the setting or creates or updates it, depending on a window
 * flag. It then passes the id to the window and tells the setting list to reload.
 */
using Microsoft.VisualStudio.Threading;
using System.Threading.Tasks;
using OMS.Attributes;
using OMS.Remote.Services.Dictionaries;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Extensions;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Dictionary.FreightPacking;

public partial class FreightPackingSettingEditViewModel:EditViewModel<FreightPackingSettingDto>
{

     public FreightPackingSettingEditViewModel(IValidationManager validationManager,ViewParams viewParams,NavigationManager navigationManager,Messenger messenger,FreightPackingService freightPackingService) : base(validationManager,viewParams, navigationManager,messenger)
     {
          _freightPackingService = freightPackingService;
     }

     private readonly FreightPackingService _freightPackingService;

     [RequiredRule(Order = 0)]
     [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
     [StringLengthRule(50, Order = 2)]
     public string Name
     {
          get => Model.Name;
          set
          {
               SetProperty(() => Name, () => Model.Name, Model, value);
               // The check returns a Task but is not awaited here, so validation of the new name
               // finishes later.
               ValidateNameUnique().Forget();
          }
     }

     private bool _isNameUnique;

     /// <summary>
     /// Set by ValidateNameUnique. A null or empty name counts as unique, which leaves that case to
     /// the required rule.
     /// </summary>
     public bool IsNameUnique {
          get =>  _isNameUnique;
          private set => _isNameUnique = value;
     }
     
     /// <summary>
     /// Prefix and Dimensions are displayed read-only from the model.
     /// </summary>
     public string Prefix => Model.Prefix;

     [RequiredRule]
     public FreightPackingType? Type { get => Model.Type; set => SetProperty(() => Type, () => Model.Type, Model, value); }
     
     [RequiredRule]
     public int? Level { get => Model.Level; set => SetProperty(() => Level, () => Model.Level, Model, value); }

     [RequiredRule]
     public FreightPackingLabelPrintType? PrintPdfLayout { get => Model.PrintPdfLayout; set => SetProperty(() => PrintPdfLayout, () => Model.PrintPdfLayout, Model, value); }

     public string Dimensions => Model.Dimensions;

     public List<FreightPackingType?> Types { get; set; }

     public List<FreightPackingLabelPrintType?> PrintPdfLayouts { get; set; }

     /// <summary>
     /// Fills the value lists of the enum fields (type and PDF layout) the screen picks from.
     /// </summary>
     private Task LoadEnumValues()
     {
          // Every enum value is offered, with no exclusions.
          Types = Enum.GetValues(typeof(FreightPackingType)).Cast<FreightPackingType?>().ToList();
          PrintPdfLayouts = Enum.GetValues(typeof(FreightPackingLabelPrintType)).Cast<FreightPackingLabelPrintType?>().ToList();

          // The work is synchronous and returns a completed Task so that initialization can await
          // it.
          return Task.CompletedTask;
     }

     /// <summary>
     /// Kept apart from the base Id because this setting is keyed by a Guid.
     /// </summary>
     private Guid? _uid;
     protected override void InitViewParamsInternal()
     {
          _uid = ViewParams.Get<Guid?>("Id");
     }

     protected override async Task<bool> InitializeInternal() {
          await LoadEnumValues();

          if (_uid.HasValue)
               Model = await _freightPackingService.LoadFreightPackingSetting(_uid);

          await base.InitializeInternal();
          // Awaited here, unlike in the Name setter, so initialization ends with the name already
          // validated.
          await ValidateNameUnique();

          return true;
     }
     
     private async Task ValidateNameUnique() {
          if (string.IsNullOrEmpty(Name)) {
               IsNameUnique = true;
          }
          else {
               // Sends the model's own Id rather than the Guid from the view parameters.
               IsNameUnique =  await _freightPackingService.IsNameUniqueFreightPackingSetting(Name, Model.Id);
          }

          Validate(() => Name);
          RaiseCanExecuteChanged();
     }

     /// <inheritdoc />
     protected override async Task<bool> Save(BaseChildControl window)
     {
          // The copy path is taken when the window's IsMultipleCopyAction flag is set.
          var savedId = window.GetGuiParameters("IsMultipleCopyAction") ? await _freightPackingService.CopyFreightPackingSetting(Model) : await _freightPackingService.CreateOrUpdateFreightPackingSetting(Model);

          window.SetGuiParameters("saved-id", savedId);
          // The freight packing setting list reloads when it receives this message.
          Messenger.Send(EventMessageTypes.AddedFreightPackingSetting, Model);

          // Success is reported whatever id came back.
          return true;
     }
}

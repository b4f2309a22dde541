/*
 * Edit screen view model for a brand, with an image upload view model and an editable list of
 * questions. Initialization loads the brand when the view parameters give an Id and awaits a name
 * uniqueness check. It then wraps each of the model's questions in a QuestionEditViewModel,
 * numbered through Index. Name edits start a server check whose result feeds the ServerUniqueRule
 * through IsNameUnique. Saving copies the question models back onto the brand, stores it, takes
 * the returned id and sends AddedBrand. Cancelling also cancels the pending upload, and teardown
 * detaches and destroys the upload view model.
 */
using OMS.Attributes;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View;
using OMS.View.Core.UserControls.Base;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using OMS.Shared.Common.Helpers;

namespace OMS.ViewModels.Dictionary.Brand
{
    public class BrandEditViewModel : EditViewModel<BrandDto>
    {
        #region Fields

        private readonly BrandService _brandService;

        private bool _isNameUnique;

        /// <summary>
        /// One wrapper per question; saving reads the models back out in this order.
        /// </summary>
        private ObservableRangeCollection<QuestionEditViewModel> _questions;

        #endregion

        #region Constructors

        public BrandEditViewModel(IValidationManager validationManager, ViewParams viewParams, BrandService brandService, NavigationManager navigationManager, Messenger messenger, UploadImageViewModel uploadImageViewModel)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _brandService = brandService;
            UploadImageViewModel = uploadImageViewModel;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Enabled only once InitializeInternal has created the question collection and called
        /// RaiseCanExecuteChanged.
        /// </summary>
        public DelegateCommand AddQuestionCommand => GetCommand(() => AddQuestionCommand, AddQuestion, () => Questions != null);

        #endregion

        #region Properties

        public UploadImageViewModel UploadImageViewModel { get; set; }

        public bool IsNameUnique
        {
            get => _isNameUnique;
        }

        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = "IsNameUnique", ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // Forget lets the setter return at once; when the answer arrives the check
                // revalidates Name and refreshes command states.
                ValidateNameUniqueAsync().Forget();
            }
        }

        [StringLengthRule(1000, Order = 0)]
        public string Description
        {
            get => Model.Description;
            set => SetProperty(() => Description, () => Model.Description, Model, value);
        }

        public int? Priority
        {
            get => Model.Priority;
        }

        public System.Windows.Media.Imaging.BitmapFrame Logo { get; set; }

        public long? ImageId
        {
            get => Model.ImageId;
        }

        public bool ShowOnMarketplace
        {
            get => Model.ShowOnMarketplace;
        }

        public bool DoNotShowOnDashboard
        {
            get => Model.DoNotShowOnDashboard;
        }

        public ObservableRangeCollection<QuestionEditViewModel> Questions
        {
            get => _questions;
        }

        #endregion

        #region Methods

        protected override void InitViewParamsInternal()
        {
            Id = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            if (Id.HasValue)
            {
                Model = await _brandService.Get(Id.Value);
                // Awaited here, unlike in the Name setter, so the flag is set before
                // initialization finishes.
                await ValidateNameUniqueAsync();
            }

            // A null question list becomes an empty collection, so AddQuestion and SaveModelAsync
            // can use _questions without a null check.
            _questions = new ObservableRangeCollection<QuestionEditViewModel>(Model.Questions?.Select(x => new QuestionEditViewModel { Model = x }) ?? new List<QuestionEditViewModel>());
            // AddQuestionCommand can execute only now that Questions is set, so command states are
            // refreshed.
            RaiseCanExecuteChanged();

            return true;
        }

        /// <summary>
        /// Stores the brand, takes the stored id onto the model and tells the brand list.
        /// </summary>
        protected override async Task<bool> SaveModelAsync(BaseChildControl window)
        {
            // Replaces the model's questions with the current wrappers' models, so added or
            // removed rows are stored in list order.
            Model.Questions = _questions.Select(x => x.Model).ToList();
            Model.Id = (await _brandService.Save(Model)).Id;
            Messenger.Send(EventMessageTypes.AddedBrand, Model);

            return true;
        }

        /// <summary>
        /// Handler for the upload view model's ImageIdChanged event; copies the new image id, which
        /// may be null, onto the model.
        /// </summary>
        private void ImageIdChanged(object sender, long? e)
        {
            Model.ImageId = e;
        }

        protected override void Cancel(BaseChildControl window)
        {
            // Not awaited, so the base cancel runs without waiting for the upload cancellation to
            // finish.
            UploadImageViewModel.CancelFileAsync().Forget();
            base.Cancel(window);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            // The property is null after a first teardown, so a repeated call skips this block.
            if (UploadImageViewModel != null)
            {
                UploadImageViewModel.ImageIdChanged -= ImageIdChanged;
                UploadImageViewModel.Destroy();
                UploadImageViewModel = null;
            }
        }

        private async Task ValidateNameUniqueAsync()
        {
            // An empty or null name counts as unique without a server call.
            if (string.IsNullOrEmpty(Name))
            {
                _isNameUnique = true;
                return;
            }

            _isNameUnique = await _brandService.NameUnique(Id, Name);
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        private void AddQuestion()
        {
            // Index is 1-based: with three questions the new one gets Index 4.
            var questionModel = new QuestionEditViewModel
            {
                Model = new QuestionModel
                {
                    Index = _questions.Count + 1
                },
            };
            _questions.Add(questionModel);
        }

        private void DeleteQuestion(QuestionEditViewModel model)
        {
            _questions.Remove(model);

            // Renumbers from 1 after removal: deleting the second of three questions gives the
            // former third Index 2.
            foreach (var question in _questions)
            {
                question.Index = _questions.IndexOf(question) + 1;
            }
        }

        #endregion
    }
}

/*
 * Models one folder node in a lazily loaded folder tree, exposing its FolderModel fields with
 * change notification. Expand toggles the node and, when the folder has an Id, reloads its direct
 * children from FolderService as locator-resolved nodes. AddChild saves a new folder and appends
 * its node, and FindAndRemoveItem searches the subtree to drop a node by Id.
 */
using Flurl.Http;
using MoreLinq;
using OMS.Shared.Common;
using OMS.Models.Shared.Storage;
using OMS.Remote.Services.Storage;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Folders;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.FileStorage;

public class FolderExpandViewModel : BaseViewModel, ITreeFoldersViewModel
{
    private bool _expanded;
    private ObservableRangeCollection<ITreeFoldersViewModel> _subFolders;
    private readonly FolderService _folderService;
    /// <summary>
    /// Held through WeakReferenceEx; the getter yields null when nothing was ever assigned.
    /// </summary>
    private WeakReferenceEx<BaseViewModel> _parentViewModel;
    private bool _inTrash;

    public FolderExpandViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, FolderService folderService) : base(navigationManager, messenger, viewParams)
    {
        _folderService = folderService;
        SubFolders = new ObservableRangeCollection<ITreeFoldersViewModel>();
    }

    #region Commands
    public DelegateCommand ExpandCommand => GetCommand(() => ExpandCommand, Expand);
    #endregion

    #region Properties

    public BaseViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public long? ParentId => Model.ParentId;

    public string Name
    {
        get => Model.Name;
        set => SetProperty(() => Name, () => Model.Name, Model, value);
    }

    public int FilesCount
    {
        get => Model.FilesCount;
        set => SetProperty(() => FilesCount, () => Model.FilesCount, Model, value);
    }

    public int SubFoldersCount
    {
        // Unlike the other model-backed getters, this returns 0 instead of throwing while Model is
        // still null.
        get => Model?.SubFoldersCount ?? 0;
        set => SetProperty(() => SubFoldersCount, () => Model.SubFoldersCount, Model, value);
    }

    public FolderType Type => Model.Type;

    public bool InTrash
    {
        get => _inTrash;
        set
        {
            _inTrash = value;
            // Only nodes already in SubFolders get the new value; children loaded later by Expand
            // take it at load time.
            foreach (var subFolder in SubFolders)
            {
                subFolder.InTrash = value;
            }
        }
    }

    public ObservableRangeCollection<ITreeFoldersViewModel> SubFolders
    {
        get => _subFolders;
        set => SetProperty(() => SubFolders, ref _subFolders, value);
    }

    public FolderModel Model { get; set; }

    public bool Expanded
    {
        get => _expanded;
        set => _expanded = value;
    }
    #endregion

    #region Methods
    public void FindAndRemoveItem(long id)
    {
        // The first matching direct child is removed, the count is synced and the node stays
        // expanded only while children remain.
        var folderToRemove = SubFolders.FirstOrDefault(x => x.Id == id);

        if (folderToRemove != null)
        {
            SubFolders.Remove(folderToRemove);
            SubFoldersCount = SubFolders.Count;
            Expanded = SubFoldersCount > 0;
        }
        else
        {
            // With no direct match, every child is searched recursively.
            SubFolders.ForEach(x => x.FindAndRemoveItem(id));
        }
    }

    public async void AddChild(FolderExpandModel child)
    {
        if (child.Name == "New Folder")
        {
            // With siblings "New Folder" and "New Folder 2", the count starts at 2, "New Folder 2"
            // is taken so it rises to 3 and the child becomes "New Folder 3"; with no such sibling
            // the name stays unchanged.
            var newFoldersCount = SubFolders.Count(x => x.Name.StartsWith("New Folder"));
            while (newFoldersCount > 0 && SubFolders.Any(x => x.Name == $"{child.Name} {newFoldersCount}"))
            {
                newFoldersCount++;
            }
            if (newFoldersCount > 0)
            {
                child.Name = $"{child.Name} {newFoldersCount}";
            }
        }
        var response = await _folderService.Save(child);
        // With no value returned, the child keeps its existing Id and is still added.
        if (response.HasValue)
        {
            child.Id = response.Value;
        }

        var folderVm = DependencyLocatorBase.Resolve<FolderExpandViewModel>();
        folderVm.Model = child;
        folderVm.ParentViewModel = ParentViewModel;
        SubFolders.Add(folderVm);

        SubFoldersCount++;
        Expanded = true;
    }

    public FolderModel GetModel()
    {
        return Model;
    }

    public async void Expand()
    {
        // The flag flips before the Id check, so a node without an Id still toggles but never
        // loads children.
        Expanded = !Expanded;
        if (Model is not { Id: not null })
        {
            return;
        }
        // Children reload on every call, collapsing included, replacing the previous collection.
        var response = await _folderService.GetByParentId(Model.Id.Value);
        SubFolders = new ObservableRangeCollection<ITreeFoldersViewModel>();
        foreach (var folder in response)
        {
            FolderExpandViewModel folderVM = DependencyLocatorBase.Resolve<FolderExpandViewModel>();
            folderVM.Model = folder;
            // A child is in trash when this node is, or when this folder is the trash folder
            // itself.
            folderVM.InTrash = InTrash || Type == FolderType.Trash;
            SubFolders.Add(folderVM);
        }
    }
    #endregion
}

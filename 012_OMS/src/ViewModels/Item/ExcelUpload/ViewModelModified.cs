using System;

namespace OMS.ViewModels.Item.ExcelUpload;

/// <summary>
/// Published when a screen that changed data closes, so screens showing that data can reload.
/// Read by the QB items upload, not declared in the first commit.
/// </summary>
public class ViewModelModified
{
    public ViewModelModified(object viewModel, Type viewModelType)
    {
        ViewModel = viewModel;
        ViewModelType = viewModelType;
    }

    public object ViewModel { get; }

    public Type ViewModelType { get; }
}

using System;

namespace OMS.ViewModels.Item.ExcelUpload;

/// <summary>
/// Published when a screen that changed data closes, so screens showing that data can reload.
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

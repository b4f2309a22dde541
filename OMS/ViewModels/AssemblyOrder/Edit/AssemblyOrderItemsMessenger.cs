using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.AssemblyOrder.Edit;

/// <summary>
/// One shared channel between the assembly order editor and its item rows: the editor attaches
/// its Save to it, and the rows' selected data is held here until a confirmed save clears it.
/// </summary>
public class AssemblyOrderItemsMessenger
{
    public static AssemblyOrderItemsMessenger Instance { get; } = new AssemblyOrderItemsMessenger();

    public event Func<BaseChildControl, Task<bool>> Save;

    public IList<AssemblyOrderItemViewModel> SelectedData { get; } = new List<AssemblyOrderItemViewModel>();

    public void ClearSelectedData()
    {
        SelectedData.Clear();
    }
}

using System.Windows.Controls;

namespace OMS.Controls
{
  /// <summary>
  /// Interaction logic for ItemAllocationInfoControl.xaml
  /// </summary>
  public partial class ItemAllocationInfoControl : UserControl
  {
    /// <summary>
    /// Holds no logic of its own beyond loading its markup.
    /// </summary>
    public ItemAllocationInfoControl()
    {
      InitializeComponent();
    }
  }
}

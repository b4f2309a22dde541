/*
 * Code-behind for a user control whose constructor only loads its markup.
 */
using System.Windows.Controls;

namespace OMS.Controls.AttachFiles;
public partial class AttachFilesDetailedPanel : UserControl
{
	public AttachFilesDetailedPanel()
	{
		InitializeComponent();
	}
}

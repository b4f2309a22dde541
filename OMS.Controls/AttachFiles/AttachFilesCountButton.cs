/*
 * A lookless control that exposes a Command and a FilesCount (default 0) as dependency properties
 * for its template to bind to. The static constructor points DefaultStyleKey at this type, so WPF
 * looks up its default style by this type rather than by Control.
 */
#region

using System.Windows;
using System.Windows.Input;

#endregion

namespace OMS.Controls.AttachFiles;

public class AttachFilesCountButton : System.Windows.Controls.Control
{
    #region overrides
    public static readonly DependencyProperty CommandProperty =
		        DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(AttachFilesCountButton), new PropertyMetadata(null));
	public ICommand Command
	{
		get => (ICommand)GetValue(CommandProperty);
		set => SetValue(CommandProperty, value);
	}

	public static readonly DependencyProperty FilesCountProperty =
		DependencyProperty.Register(nameof(FilesCount), typeof(int), typeof(AttachFilesCountButton), new PropertyMetadata(0));
	public int FilesCount
	{
		get => (int)GetValue(FilesCountProperty);
		set => SetValue(FilesCountProperty, value);
	}

	static AttachFilesCountButton()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(AttachFilesCountButton), new FrameworkPropertyMetadata(typeof(AttachFilesCountButton)));
	}
	#endregion
}

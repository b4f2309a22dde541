/*
 * Holds a list of custom-dictionary selector view models and exposes it, a nullable margin
 * override, a per-row item count and an items panel template as bindable dependency properties.
 * The only logic is the ItemsPanelTemplate change callback. When the control's Content is an
 * ItemsControl, that callback copies the new template into the ItemsControl's ItemsPanel, so the
 * panel layout can be changed from outside the control.
 */
using OMS.ViewModels.Core.CustomDictionary;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls.CustomDictionary
{
	/// <summary>
	/// Логика взаимодействия для CustomDictionaryOrderSelectorControl.xaml
	/// </summary>
	public partial class CustomDictionaryOrderSelectorControl : UserControl
	{
		public CustomDictionaryOrderSelectorControl()
		{
			InitializeComponent();
		}

		public IList<ICustomDictionaryOrderSelectorViewModel> Dictionaries
		{
			get { return (IList<ICustomDictionaryOrderSelectorViewModel>)GetValue(DictionariesProperty); }
			set { SetValue(DictionariesProperty, value); }
		}

		public ItemsPanelTemplate ItemsPanelTemplate
		{
			get { return (ItemsPanelTemplate)GetValue(ItemsPanelTemplateProperty); }
			set { SetValue(ItemsPanelTemplateProperty, value); }
		}

		public Thickness? OverrideMargin
		{
			get { return (Thickness?)GetValue(OverrideMarginProperty); }
			set { SetValue(OverrideMarginProperty, value); }
		}

		public int ItemsPerRow
		{
			get { return (int)GetValue(ItemsPerRowProperty); }
			set { SetValue(ItemsPerRowProperty, value); }
		}

		public static readonly DependencyProperty DictionariesProperty
		   = DependencyProperty.Register(nameof(Dictionaries), typeof(IList<ICustomDictionaryOrderSelectorViewModel>), typeof(CustomDictionaryOrderSelectorControl), new PropertyMetadata(null));
		/// <summary>
		/// The change callback is what makes this property affect layout; the other properties are
		/// only stored for bindings.
		/// </summary>
		public static readonly DependencyProperty ItemsPanelTemplateProperty
			 = DependencyProperty.Register(nameof(ItemsPanelTemplate), typeof(ItemsPanelTemplate), typeof(CustomDictionaryOrderSelectorControl), new PropertyMetadata(null, ItemsPanelTemplate_Changed));
		/// <summary>
		/// Null by default; typed as Thickness? so a margin can stay unset instead of being forced
		/// to a zero thickness.
		/// </summary>
		public static readonly DependencyProperty OverrideMarginProperty
			 = DependencyProperty.Register(nameof(OverrideMargin), typeof(Thickness?), typeof(CustomDictionaryOrderSelectorControl), new PropertyMetadata(null));

		/// <summary>
		/// Defaults to 4 when the property is never set.
		/// </summary>
		public static readonly DependencyProperty ItemsPerRowProperty
			= DependencyProperty.Register(nameof(ItemsPerRow), typeof(int), typeof(CustomDictionaryOrderSelectorControl), new PropertyMetadata(4));

		/// <summary>
		/// Reads the template back from the property rather than from e.NewValue; after a change
		/// the two hold the same value. A null template is ignored, so clearing the property leaves
		/// the ItemsControl with whatever panel it already had. Nothing happens either when Content
		/// is not an ItemsControl.
		/// </summary>
		private static void ItemsPanelTemplate_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var itemsPanelTemplate = d.GetValue(ItemsPanelTemplateProperty) as ItemsPanelTemplate;

			if (itemsPanelTemplate != null)
			{
				var control = d as CustomDictionaryOrderSelectorControl;
				if (control != null)
				{
					var content = control.Content as ItemsControl;
					if (content != null)
					{
						content.ItemsPanel = itemsPanelTemplate;
					}
				}
			}
		}
	}
}

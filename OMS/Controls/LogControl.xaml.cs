/*
 * Renders one action-log entry as a grid of text rows, built in code each time Model receives a
 * non-null ActionLogModel. ShowLog lays out the date, one row per MainLogInfo and
 * AdditionalLogInfo entry, an optional reason line, an optional user line and a closing separator,
 * then replaces Content with the new grid. ParseMessage turns each entry's message pattern into
 * inlines by substituting tag pieces with values from that entry. ParseItemName and
 * AppendDescriptionIndicator fill in item names and tooltip icons. Name links carry their
 * AdditionalLogInfo as DataContext, and the click handlers pass it to NavigateCommand,
 * NavigateChildCommand or RouteClickCommand, read at click time.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using OMS.Domain.Models.ActionLog;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;

namespace OMS.Controls
{
	/// <summary>
	/// Логика взаимодействия для LogControl.xaml
	/// </summary>
	public partial class LogControl
	{
		#region Private fields

		/// <summary>
		/// Theme foreground brush, looked up again on each ShowLog call and shared by the message
		/// rows; dimmed text uses clones of it instead.
		/// </summary>
		private SolidColorBrush _foregroundBrush;

		#endregion

		#region Public property

		public ActionLogModel Model
		{
			get => (ActionLogModel)GetValue(ModelProperty);
			set => SetValue(ModelProperty, value);
		}

		public ICommand NavigateCommand
		{
			get => (ICommand)GetValue(NavigateCommandProperty);
			set => SetValue(NavigateCommandProperty, value);
		}

		public ICommand NavigateChildCommand
		{
			get => (ICommand)GetValue(NavigateChildCommandProperty);
			set => SetValue(NavigateChildCommandProperty, value);
		}

		public ICommand RouteClickCommand
		{
			get => (ICommand)GetValue(RouteClickCommandProperty);
			set => SetValue(RouteClickCommandProperty, value);
		}

		/// <summary>
		/// Foreground for every link run; the runs bind to this property, so a later change
		/// recolors links that are already built.
		/// </summary>
		public SolidColorBrush AccentBrush
		{
			get => (SolidColorBrush)GetValue(AccentBrushProperty);
			set => SetValue(AccentBrushProperty, value);
		}

		#endregion

		public LogControl()
		{
			InitializeComponent();
		}

		#region Public static properties

		public static readonly DependencyProperty ModelProperty =
			DependencyProperty.Register(
				"Model",
				typeof(ActionLogModel),
				typeof(LogControl),
				new PropertyMetadata(null, ModelChanged));

		public static readonly DependencyProperty NavigateCommandProperty =
			DependencyProperty.Register(
				"NavigateCommand",
				typeof(ICommand),
				typeof(LogControl),
				new PropertyMetadata(null));

		public static readonly DependencyProperty NavigateChildCommandProperty =
			DependencyProperty.Register(
				"NavigateChildCommand",
				typeof(ICommand),
				typeof(LogControl),
				new PropertyMetadata(null));

		public static readonly DependencyProperty RouteClickCommandProperty =
			DependencyProperty.Register(
				"RouteClickCommand",
				typeof(ICommand),
				typeof(LogControl),
				new PropertyMetadata(null));

		public static readonly DependencyProperty AccentBrushProperty =
			DependencyProperty.Register(
				"AccentBrush",
				typeof(SolidColorBrush),
				typeof(LogControl),
				new PropertyMetadata(null));

		#endregion

		#region Private methods

		/// <summary>
		/// Setting Model to null does nothing, so the previously rendered content stays on screen.
		/// </summary>
		private static void ModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is LogControl control && e.NewValue is ActionLogModel model) control.ShowLog(model);
		}

		private void ShowLog(ActionLogModel log)
		{
			// FindResource throws when a key is not found in the element tree or the application
			// resources, so the control must be loaded where these theme keys exist.
			_foregroundBrush = (SolidColorBrush)FindResource("ForegroundColor");

			var grid = new Grid {
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Margin = new Thickness(12, 12, 12, 0)
			};
			// Row 0 holds the date block, which keeps the default Grid.Row of 0; every later block
			// adds its own Auto row and is placed at Count - 1, the row just added.
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var dateTpText = new TextBlock {
				Text = CrossSystemEventTime.Format(log.CreateDate),
				Margin = new Thickness(0, 0, 0, 8),
				Foreground = (SolidColorBrush)_foregroundBrush.Clone()
			};
			dateTpText.Foreground.Opacity = 0.5;
			grid.Children.Add(dateTpText);

			if (log.MainLogInfo != null)
			{
				foreach (var info in log.MainLogInfo)
				{
					// Each message entry gets its own Auto row; with three MainLogInfo items and
					// two AdditionalLogInfo items, rows 2 through 6 hold the five messages in list
					// order.
					grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
					var header = ParseMessage(info);
					header.Foreground = _foregroundBrush;
					header.Margin = new Thickness(0, 0, 0, 8);
					Grid.SetRow(header, grid.RowDefinitions.Count - 1);
					grid.Children.Add(header);
				}
			}

			if (log.AdditionalLogInfo != null)
			{
				foreach (var info in log.AdditionalLogInfo)
				{
					grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
					var tbHistory = ParseMessage(info);
					tbHistory.Foreground = _foregroundBrush;
					tbHistory.Margin = new Thickness(0, 0, 0, 8);
					Grid.SetRow(tbHistory, grid.RowDefinitions.Count - 1);
					grid.Children.Add(tbHistory);
				}
			}

			// A null or empty reason adds no row; otherwise a dimmed "Reason: " prefix is followed
			// by the semibold value.
			if (!string.IsNullOrEmpty(log.Reason))
			{
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				var textBlock = new TextBlock {
					Margin = new Thickness(0, 0, 0, 8)
				};
				Grid.SetRow(textBlock, grid.RowDefinitions.Count - 1);

				var prefixRun = new Run("Reason: ") { Foreground = (SolidColorBrush)_foregroundBrush.Clone() };
				prefixRun.Foreground.Opacity = 0.5;
				textBlock.Inlines.Add(prefixRun);

				var valueRun = new Run(log.Reason) { FontWeight = FontWeights.SemiBold };
				textBlock.Inlines.Add(valueRun);

				grid.Children.Add(textBlock);
			}

			if (!string.IsNullOrEmpty(Model.UserName))
			{
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				var textBlock = new TextBlock();
				Grid.SetRow(textBlock, grid.RowDefinitions.Count - 1);

				var prefixRun = new Run("User: ") { Foreground = (SolidColorBrush)_foregroundBrush.Clone() };
				prefixRun.Foreground.Opacity = 0.5;
				textBlock.Inlines.Add(prefixRun);

				var valueRun = new Run(log.UserName) { FontWeight = FontWeights.SemiBold };
				textBlock.Inlines.Add(valueRun);

				grid.Children.Add(textBlock);
			}

			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// The -12 side margins cancel the grid's 12 side margins, so the 2-pixel line runs the
			// full width of the control.
			var separator = new Border {
				BorderBrush = (SolidColorBrush)FindResource("MainGreyBrush"),
				BorderThickness = new Thickness(0, 1, 0, 1),
				Height = 2,
				Margin = new Thickness(-12, 12, -12, 0),
				
			};
			grid.Children.Add(separator);
			Grid.SetRow(separator, grid.RowDefinitions.Count - 1);

			// Assigning Content discards the grid built for any earlier Model, so each change
			// rebuilds the view from scratch.
			Content = grid;
		}

		/// <summary>
		/// Builds a wrapping TextBlock from the entry's MessagePattern: each piece from
		/// ActionLogParseHelper.Split that exactly equals a known tag is replaced by the matching
		/// value from logInfo, and any other piece is added as plain text. For pieces "Qty ",
		/// "&lt;OldQty&gt;", " to ", "&lt;NewQty&gt;" with values 5 and 12.5, the block reads "Qty
		/// 5 to 12.5" with both numbers bold.
		/// </summary>
		private TextBlock ParseMessage(AdditionalLogInfo logInfo)
		{
			var header = new TextBlock { TextWrapping = TextWrapping.Wrap };
			var inlines = new List<Inline>();
			var splitString = ActionLogParseHelper.Split(logInfo.MessagePattern, ActionLogParseHelper.TagMatchPattern);

			foreach (var s in splitString)
				switch (s)
				{
					case "<ItemName>":
						ParseItemName(logInfo, inlines);
						break;
					case "<ChildItemName>":
					{
						// The child name becomes a link only when both its id and its type are
						// known; otherwise it is bold text with no click action.
						if (logInfo.ChildItemId != null && logInfo.ChildItemType != null)
						{
							// Binding to AccentBrush on this control, rather than copying its
							// current value, lets the link color follow later AccentBrush changes.
							var binding = new Binding(nameof(AccentBrush)) { Source = this };
							var run = new Run(logInfo.ChildItemName);
							run.SetBinding(TextElement.ForegroundProperty, binding);
							// An empty TextDecorationCollection removes the default hyperlink
							// underline; DataContext carries the entry so that OnChildLinkClick
							// can pass it to NavigateChildCommand.
							var link = new Hyperlink(new Bold(run)) { DataContext = logInfo, TextDecorations = new TextDecorationCollection() };
							link.Click += OnChildLinkClick;
							inlines.Add(link);
						}
						else
						{
							inlines.Add(new Bold(new Run(logInfo.ChildItemName)));
						}

						AppendDescriptionIndicator(inlines, logInfo.ChildItemNameDescription);
						break;
					}
					case "<NewQty>":
						// A null quantity renders nothing, leaving only the surrounding text. The
						// format groups thousands and keeps up to five decimals without trailing
						// zeros: 1234.5 gives "1,234.5" with the current culture's separators, 3
						// gives "3", and 0.1234567 gives "0.12346".
						if (logInfo.NewQty is not null)
						{
							inlines.Add(new Bold(new Run($"{logInfo.NewQty.Value:#,0.#####}")));
						}
						break;
					case "<OldQty>":
						if (logInfo.OldQty is not null)
						{
							inlines.Add(new Bold(new Run($"{logInfo.OldQty.Value:#,0.#####}")));
						}
						break;
					case "<Qty>":
						if (logInfo.OldQty is not null)
						{
							inlines.Add(new Bold(new Run($"{logInfo.OldQty.Value:#,0.#####}")));
						}
						break;
					case "<OldFieldValue>":
						inlines.Add(new Bold(new Run(logInfo.OldFieldValue)));
						break;
					case "<NewFieldValue>":
						inlines.Add(new Bold(new Run(logInfo.NewFieldValue)));
						break;
					case "<Place>":
						inlines.Add(new Bold(new Bold(new Run(logInfo.Place))));
						break;
					case "<RemoteEventDate>":
					{
						// A missing remote date renders nothing; a present one uses the same
						// CrossSystemEventTime.Format as the header date.
						if (logInfo.RemoteEventDate is null)
						{
							break;
						}

						inlines.Add(new Bold(new Run(CrossSystemEventTime.Format(logInfo.RemoteEventDate.Value))));
						break;
					}
					case "<RouteNumber>":
					{
						// The route number is clickable only when RouteId is set, and its clicks
						// go to RouteClickCommand through OnRouteLinkClick.
						if (logInfo.RouteId != null)
						{
							var binding = new Binding(nameof(AccentBrush)) { Source = this };
							var run = new Run(logInfo.RouteNumber);
							run.SetBinding(TextElement.ForegroundProperty, binding);
							var link = new Hyperlink(new Bold(run)) { DataContext = logInfo, TextDecorations = new TextDecorationCollection() };
							link.Click += OnRouteLinkClick;
							inlines.Add(link);
						}
						else
						{
							inlines.Add(new Bold(new Run(logInfo.RouteNumber)));
						}
						break;
					}
					default:
						inlines.Add(new Run(s));
						break;
				}

			header.Inlines.AddRange(inlines);

			return header;
		}

		/// <summary>
		/// Adds the inlines for an &lt;ItemName&gt; tag. In a note log the name is plain, not bold
		/// and never linked. Otherwise it becomes a link only when the item has an id or a guid and
		/// also a type, and any other case gets bold text. The description icon follows in every
		/// branch.
		/// </summary>
		private void ParseItemName(AdditionalLogInfo logInfo, List<Inline> list)
		{
			if (Model?.BusinessObjectType == Shared.Common.Enums.BusinessObjectType.Note)
			{
				list.Add(new Run(logInfo.ItemName));
				AppendDescriptionIndicator(list, logInfo.ItemDescription);
				return;
			}
			if (logInfo.ItemId != null || logInfo.ItemGuid is not null)
			{
				if (logInfo.ItemType != null)
				{
					var binding = new Binding(nameof(AccentBrush)) { Source = this };
					var run = new Run(logInfo.ItemName);
					run.SetBinding(TextElement.ForegroundProperty, binding);
					var link = new Hyperlink(new Bold(run)) { DataContext = logInfo, TextDecorations = new TextDecorationCollection() };
					link.Click += OnLinkClick;
					list.Add(link);
				}
				else
				{
					list.Add(new Bold(new Run(logInfo.ItemName)));
				}
			}
			else
			{
				list.Add(new Bold(new Run(logInfo.ItemName)));
			}

			AppendDescriptionIndicator(list, logInfo.ItemDescription);
		}

		// Добавляет иконку описания в текстовый инлайн-список, если description не пустой
		private void AppendDescriptionIndicator(List<Inline> list, string description)
		{
			// With no description no icon is added, so the name runs straight into the next piece.
			if (string.IsNullOrEmpty(description))
			{
				return;
			}
			// The 14x14 icon sits in the text flow through an InlineUIContainer centered on the
			// baseline, and hovering over it shows the full description in a white tooltip.
			var iconGrid = new Grid
			{
				Width = 14,
				Height = 14,
				Margin = new Thickness(4, 0, 0, 0),
				VerticalAlignment = VerticalAlignment.Center,
				ToolTip = new ToolTip
				{
					Content = description,
					Background = Brushes.White
				}
			};
			// A missing DescriptionIcon or ThemePrimaryBrush key makes FindResource throw while
			// the log is being built.
			iconGrid.Children.Add(new Path
			{
				Data = (Geometry)FindResource("DescriptionIcon"),
				Fill = (Brush)FindResource("ThemePrimaryBrush"),
				Stretch = Stretch.Fill,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Stretch
			});
			list.Add(new InlineUIContainer(iconGrid) { BaselineAlignment = BaselineAlignment.Center });
		}

		/// <summary>
		/// Each click handler acts only when the sender is a Hyperlink whose DataContext is an
		/// AdditionalLogInfo, and does nothing when its command is unbound.
		/// </summary>
		private void OnLinkClick(object sender, RoutedEventArgs routedEventArgs)
		{
			if (sender is not Hyperlink { DataContext: AdditionalLogInfo logInfo }) return;

			NavigateCommand?.Execute(logInfo);
		}

		private void OnChildLinkClick(object sender, RoutedEventArgs routedEventArgs)
		{
			if (sender is not Hyperlink { DataContext: AdditionalLogInfo logInfo }) return;

			NavigateChildCommand?.Execute(logInfo);
		}

		private void OnRouteLinkClick(object sender, RoutedEventArgs routedEventArgs)
		{
			if (sender is not Hyperlink { DataContext: AdditionalLogInfo logInfo }) return;

			RouteClickCommand?.Execute(logInfo);
		}

		#endregion
	}
}

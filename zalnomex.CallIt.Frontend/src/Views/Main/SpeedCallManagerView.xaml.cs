using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Views.Main
{
	public partial class SpeedCallManagerView : Window
	{
		private readonly SpeedCallManagerViewModel _model;

		public SpeedCallManagerView()
		{
			InitializeComponent();
			_model = new SpeedCallManagerViewModel();
			_model.ViewNotified += ModelOnViewNotified;

			DataContext = _model;
		}

		private void ModelOnViewNotified(object sender, ViewNotificationEventArgs args)
		{
			switch (args.Key)
			{
				case "closeview":
					Close();
					break;
			}
		}

		private void SaveButton_OnClick(object sender, RoutedEventArgs e)
		{
			_model.Save();
		}

		private void CancelButton_OnClick(object sender, RoutedEventArgs e)
		{
			_model.Close();
		}

		private void SpeedCallManagerView_OnLoaded(object sender, RoutedEventArgs e)
		{
			WindowExtensions.FitToScreen(this);
			_model.Initialize();

			// The same four handlers serve both lists, and each handler tells them apart by source
			// and destination.
			ZalnomexDragAndDropManager.AddDragQueryHandler(phoneNumberListBox, OnDragQuery);
			ZalnomexDragAndDropManager.AddDragInfoHandler(phoneNumberListBox, OnDragInfo);
			ZalnomexDragAndDropManager.AddDropQueryHandler(phoneNumberListBox, OnDropQuery);
			ZalnomexDragAndDropManager.AddDropInfoHandler(phoneNumberListBox, OnDropInfo);

			ZalnomexDragAndDropManager.AddDragQueryHandler(speedCallListBox, OnDragQuery);
			ZalnomexDragAndDropManager.AddDragInfoHandler(speedCallListBox, OnDragInfo);
			ZalnomexDragAndDropManager.AddDropQueryHandler(speedCallListBox, OnDropQuery);
			ZalnomexDragAndDropManager.AddDropInfoHandler(speedCallListBox, OnDropInfo);
		}

		private void OnDragQuery(object sender, DragDropQueryEventArgs e)
		{
			// Get the dragged element
			var dragSource = e.Options.Source as ContentControl;

			if (e.Options.Status == DragStatus.DragQuery)
			{
				if (dragSource != null)
				{
					// Create the content of the drag cue
					var cue = new ContentControl
					          	{
					          		Opacity = 0.7,
					          		HorizontalAlignment = HorizontalAlignment.Center,
					          		Content = dragSource.DataContext,
					          		ContentTemplate = dragSource.ContentTemplate
					          	};

					// Set the drag cue
					e.Options.DragCue = cue;

					// Set the payload - the value used by the OnDropInfo event handler
					// You can get your payload in an event handler by reading e.Options.Payload
					e.Options.Payload = new DragDropOperation(dragSource.DataContext);
					
				}
			}

			// Make sure the DropQuery and DropInfo events get raised for a drop target
			e.QueryResult = true;

			e.Handled = true;
		}

		private void OnDragInfo(object sender, DragDropEventArgs e)
		{
			if (e.Options.Status == DragStatus.DragComplete)
			{
				// Get the list the dragged element came from
				var targetList = (e.Options.Source as Visual).FindParentItemsControl();

				// Get the data that travelled with the user drags.
				var payload = e.Options.Payload as DragDropOperation;

				// Ensure the data came from the drag operation
				if (targetList != null && payload != null)
				{
					// Only entries dragged out of the speed-call list are removed from their old
					// place once the drag completes. The drop has already added them again at the
					// selected index, so the other copy is removed and the drop becomes a move.
					// Phone numbers are never removed, so dragging them copies.
					if (targetList == speedCallListBox)
					{
						var list = targetList.ItemsSource as IList;
						if (list != null)
						{
							var index = list.IndexOf(payload.Payload);
							list.RemoveAt(index == speedCallListBox.SelectedIndex ? list.Cast<object>().ToList().LastIndexOf(payload.Payload) : index);
						}
					}
				}
			}
		}

		private void OnDropQuery(object sender, DragDropQueryEventArgs e)
		{
			var target = e.Options.Destination;
			var payload = e.Options.Payload as DragDropOperation;

			if (e.Options.Status == DragStatus.DropDestinationQuery)
			{
				var item = target as ZalnomexListBoxItem;
				if (item != null && payload != null)
				{
					// Dropping an item onto itself returns without setting QueryResult or Handled.
					if (e.Options.Source == e.Options.Destination)
					{
						return;
					}

					var position = item.TransformToAncestor(this).Transform(new Point(0, 0));
					var itemCoord = e.Options.CurrentDragPoint;

					// A drag point in the upper half of the item gives After (insert at the item's
					// index, highlight on its top edge), and the lower half gives Before.
					var yOffset = (itemCoord.Y - position.Y) < (item.ActualHeight/2) ? DropPosition.After : DropPosition.Before;
					payload.DropPosition = yOffset;

					// Set the DropPossible flag to true if the data being copied has acceptable type
					e.QueryResult = true;

					e.Handled = true;
				}
			}

			if (e.Options.Status == DragStatus.DropDestinationQuery)
			{
				var item = target as ZalnomexListBox;
				if (item != null && payload != null)
				{
					var list = item as ZalnomexListBox;
					var enumerable = list.ItemsSource.Cast<object>();
					if (list != null && list.ItemsSource != null)
					{
						// An empty list always accepts the drop. Otherwise the drop is refused
						// only when the dragged object is already the last item, because appending
						// would land it where it already is.
						if (!enumerable.Any() || (enumerable.Last() != payload.Payload))
						{
							// Set the DropPossible flag to true if the data being copied has acceptable type
							e.QueryResult = true;

							e.Handled = true;
							return;
						}
					}

					e.QueryResult = false;
					e.Handled = true;
				}
			}
		}

		private void OnDropInfo(object sender, DragDropEventArgs e)
		{
			var target = e.Options.Destination;
			var payload = e.Options.Payload as DragDropOperation;
			var status = e.Options.Status;

			if (target == null || payload == null)
			{
				return;
			}

			// don't do anything on drops on itself
			if (target == phoneNumberListBox || ItemsControl.ItemsControlFromItemContainer(target) == phoneNumberListBox)
			{
				return;
			}

			// if draonging over
			if (status == DragStatus.DropPossible)
			{
				var item = target as ZalnomexListBoxItem;
				if (item != null)
				{
					var listBox = item.FindParentItemsControl() as ZalnomexListBox;
					VisualStateManager.GoToState(listBox, "PART_HighlightVisual", true);
					var highlight = (VisualTreeHelper.GetChild(listBox, 0) as FrameworkElement).FindName("PART_HighlightVisual") as FrameworkElement;

					var parent = VisualTreeHelper.GetParent(item) as UIElement;
					var position = item.TransformToAncestor(parent).Transform(new Point(0, 0));

					// After puts the highlight on the item's top edge and Before puts it on the
					// bottom edge. The insert index below follows the same rule.
					var test = (payload.DropPosition == DropPosition.After) ? position.Y : position.Y + item.ActualHeight;

					highlight.RenderTransform = new TranslateTransform(0, test);
					e.Handled = true;
				}
				else if (target is ZalnomexListBox)
				{
					var listBox = target as ZalnomexListBox;
					VisualStateManager.GoToState(listBox, "PART_HighlightVisual", true);
					var highlight = (VisualTreeHelper.GetChild(listBox, 0) as FrameworkElement).FindName("PART_HighlightVisual") as FrameworkElement;
					var listBoxItemPresenter = VisualTreeExtensions.GetTemplateChild<FrameworkElement>(listBox, "PART_ItemsPresenter");

					var panel = VisualTreeHelper.GetChild(listBoxItemPresenter, 0) as Panel;
					if (panel != null)
					{
						// Over empty space, the highlight goes below the last item, which matches
						// the Add that appends at the end.
						var test = panel.ActualHeight;
						highlight.RenderTransform = new TranslateTransform(0, test);
					}
				}
			}

			if ((status == DragStatus.DropImpossible) || (status == DragStatus.DropCancel) || (status == DragStatus.DropComplete))
			{
				var listBox = target as ZalnomexListBox;
				if (listBox == null)
				{
					listBox = target.FindParentItemsControl() as ZalnomexListBox;
				}

				VisualStateManager.GoToState(listBox, "PART_HighlightVisual", true);
			}

			if (status == DragStatus.DropComplete)
			{
				// Ignore drops on itself obviously
				if (target == phoneNumberListBox)
				{
					return;
				}

				// Dragging on target list
				if (target == speedCallListBox)
				{
					if (payload.Payload is PhoneNumber)
					{
						var dragItem = payload.Payload as PhoneNumber;
						var item = new SpeedCallPhoneNumber();
						item.Id = Guid.NewGuid();

						item.Number = dragItem.Number;
						item.Name = dragItem.Name;

						var baseList = target as ZalnomexListBox;
						var list = baseList.ItemsSource as IList;

						var idx = list.Add(item);
						baseList.SelectedIndex = list.Count - 1;
					}
				}

				// Dragging on target list
				if (target == speedCallListBox)
				{
					if (payload.Payload is SpeedCallPhoneNumber)
					{
						var baseList = target as ZalnomexListBox;
						var list = baseList.ItemsSource as IList;

						// The same object is appended here; its original position is removed later
						// in OnDragInfo.
						var idx = list.Add(payload.Payload);
						baseList.SelectedIndex = list.Count - 1;
					}
				}

				// dragging on item in source list list
				if (target is ZalnomexListBoxItem)
				{
					if (payload.Payload is SpeedCallPhoneNumber)
					{
						// Get the ItemsControl from the ZalnomexListBoxItem
						var baseList = target.FindParentItemsControl() as ZalnomexListBox;

						// Move the dragged data object from its source to its new position.
						var list = baseList.ItemsSource as IList;

						var idx = list.IndexOf(target.DataContext);
						// This uses the same mapping as the highlight. For a target item at index
						// 2, After inserts at 2 with the highlight on the item's top edge, and
						// Before inserts at 3 with the highlight on its bottom edge.
						var moveToIndex = (payload.DropPosition == DropPosition.After) ? idx : idx + 1;

						list.Insert(moveToIndex, payload.Payload);

						// Set focus to the item which was just dropped
						baseList.SelectedIndex = moveToIndex;
					}
				}

				// dragging on item in dest list
				if (target is ZalnomexListBoxItem)
				{
					if (payload.Payload is PhoneNumber)
					{
						var dragItem = payload.Payload as PhoneNumber;
						var item = new SpeedCallPhoneNumber();
						item.Id = Guid.NewGuid();

						item.Number = dragItem.Number;
						item.Name = dragItem.Name;

						// Get the ItemsControl from the ZalnomexListBoxItem
						var baseList = target.FindParentItemsControl() as ZalnomexListBox;

						// Move the dragged data object from its source to its new position.
						var list = baseList.ItemsSource as IList;

						var idx = list.IndexOf(target.DataContext);
						var moveToIndex = (payload.DropPosition == DropPosition.After) ? idx : idx + 1;

						list.Insert(moveToIndex, item);

						// Set focus to the item which was just dropped
						baseList.SelectedIndex = moveToIndex;
					}
				}
			}
		}
	}
}

/*
 * Runs a window for moving items from a source tree into an editable destination tree, using a
 * ContactTransferViewModel as its DataContext. The constructor creates the view model, and
 * OnLoaded stores it in the model field, subscribes to its changes and initializes it, so every
 * handler except the search filter assumes the window has loaded. Button, key and tree events hand
 * the actual work to the view model or to TransferItem. Child nodes are fetched lazily through
 * LoadItemChildren, which disables the window until the load is done. HandleState then recomputes
 * the button states and labels after each change.
 */
namespace zalnomex.CallIt.Frontend.Views.ContactTransfer
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Components;
	using Components.Mvvm;
	using Extensions;
	using NLog;
	using zalnomex.CallIt.Frontend.ViewModels.ContactTransfer;
	using zalnomex.CallIt.Shared.Async;
	using zalnomex.CallIt.Shared.Localization;
	using Telerik.Windows;
	using Telerik.Windows.Controls;

	/// <summary>
	/// Interaction logic for view
	/// </summary>
	public partial class ContactTransferView : Window
	{
		#region Static Fields

		private static readonly Logger logger = LogManager.GetLogger("ContactTransferView");

		#endregion

		#region Fields

		/// <summary>
		/// Holds the same instance the constructor put into DataContext, but is set only in
		/// OnLoaded; until then it is null, which is why the search handler checks it.
		/// </summary>
		private ContactTransferViewModel model;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor of ContactTransferView
		/// </summary>
		public ContactTransferView()
		{
			// The view model is assigned before InitializeComponent so that XAML bindings resolve
			// against it as they are created.
			this.DataContext = new ContactTransferViewModel();

			this.InitializeComponent();
			// SearchBox exists only once InitializeComponent has run, so the handler is attached
			// afterwards.
			this.SearchBox.SearchTextChanged += this.FilterTextBox_OnSearchTextChanged;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Feeds CopyItemsButton.IsEnabled through HandleState. It returns true as soon as the
		/// destination, the source selection or its TransferItem subset is missing or empty;
		/// otherwise it returns true only if at least one selected item passes the destination's
		/// CanAddChild.
		/// </summary>
		private bool IsDestinationItemNotValid()
		{
			if (this.model.SelectedDestinationItem == null) return true;
			var items = this.model.SelectedSourceItems;
			if (items == null) return true;
			var selectedItems = items.OfType<TransferItem>().ToList();
			if (!selectedItems.Any()) return true;
			return selectedItems.Any(this.model.SelectedDestinationItem.CanAddChild);
		}

		private void CancelButton_OnClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void CloseNotification_OnNotified(object sender, ViewNotificationEventArgs e)
		{
			this.Close();
		}

		private void CopyItemsButton_OnClick(object sender, RoutedEventArgs e)
		{
			// The destination is taken as a tree container rather than from the model because the
			// container is needed later to expand it.
			ZalnomexTreeViewItem destinationItem = this.DestinationTreeView.SelectedContainer;
			if (destinationItem == null)
			{
				LocString title = new LocString();
				title.Append("common", "noCopyDestinationItemSelected");
				title.Append("common", "noCopyDestinationItemSelected.title");
				title.Append("common", "noCopyDestinationItemSelected.title");
				string titleString = title.ToString();

				LocString message = new LocString();
				message.Append("common", "noCopyDestinationItemSelected");
				message.Append("common", "noCopyDestinationItemSelected.message");
				message.Append("common", "noCopyDestinationItemSelected.message");
				MessageBox.Show(message.ToString(), titleString, MessageBoxButton.OK, MessageBoxImage.Warning);

				return;
			}
			// Selected source items are mapped back to their containers, and any item with no
			// container found is dropped, so only items located in the source tree count.
			List<ZalnomexTreeViewItem> selectedItems = this.SourceTreeView.SelectedItems.OfType<TransferItem>().Select(item => this.SourceTreeView.ContainerFromItemRecursive(item)).Where(c => c != null).ToList();
			TransferItem destinationTransferItem = destinationItem.DataContext as TransferItem;
			// A destination container whose DataContext is not a TransferItem ends the click
			// without any message.
			if (destinationTransferItem == null) return;

			if (!selectedItems.Any())
			{
				LocString title = new LocString();
				title.Append("common", "noCopyDestinationItemSelected");
				title.Append("common", "noCopyDestinationItemSelected.title");
				title.Append("common", "noCopyDestinationItemSelected.title");
				string titleString = title.ToString();

				LocString message = new LocString();
				message.Append("common", "noCopyDestinationItemSelected");
				message.Append("common", "noCopyDestinationItemSelected.message");
				message.Append("common", "noCopyDestinationItemSelected.message");
				MessageBox.Show(message.ToString(), titleString, MessageBoxButton.OK, MessageBoxImage.Warning);

				return;
			}

			List<TransferItem> selectedTransferItems = selectedItems.Select(item => item.DataContext).OfType<TransferItem>().ToList();
			if (!selectedTransferItems.Any())
			{
				LocString title = new LocString();
				title.Append("common", "noCopyDestinationItemSelected");
				title.Append("common", "noCopyDestinationItemSelected.title");
				title.Append("common", "noCopyDestinationItemSelected.title");
				string titleString = title.ToString();

				LocString message = new LocString();
				message.Append("common", "noCopyDestinationItemSelected");
				message.Append("common", "noCopyDestinationItemSelected.message");
				message.Append("common", "noCopyDestinationItemSelected.message");
				MessageBox.Show(message.ToString(), titleString, MessageBoxButton.OK, MessageBoxImage.Warning);

				return;
			}

			// The destination's children are loaded first, then CopyItems runs, then the
			// destination is expanded and the state refreshed. Each continuation is sent back
			// through Dispatcher.BeginInvoke because it touches the model and the tree containers.
			var destinationLoadingOperation = this.LoadItemChildren(destinationItem);
			destinationLoadingOperation.Completed(delegate
				{
					this.Dispatcher.BeginInvoke(new Action(
						() => this.model.CopyItems()
							.Completed(delegate
						{
							this.Dispatcher.BeginInvoke(new Action(
								delegate
								{
									if (!destinationItem.IsExpanded)
									{
										destinationItem.IsExpanded = true;
									}
									this.HandleState();
								}));
						})));
				});
		}

		private void CreateItemButton_OnClick(object sender, RoutedEventArgs e)
		{
			ZalnomexTreeViewItem item = this.DestinationTreeView.SelectedContainer;
			TransferItem transferItem = item.DataContext as TransferItem;
			if (transferItem == null) return;

			// When children are not loaded yet, create, expand and refresh run in the load's
			// continuation; the return stops them from also running immediately.
			if (!transferItem.AreChildrenLoaded)
			{
				AsyncOperation loadingOperation = this.LoadItemChildren(item);
				loadingOperation.Completed(delegate { this.Dispatcher.BeginInvoke(new Action(delegate { this.model.CreateItem(); item.IsExpanded = true; this.HandleState(); })); });
				return;
			}
			this.model.CreateItem();
			if (!item.IsExpanded) item.IsExpanded = true;
			this.HandleState();
		}

		private void DestinationTreeView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.HandleState();
		}

		private void FilterTextBox_OnSearchTextChanged(object sender, EventArgs e)
		{
			if (this.model == null) return;
			// Each source root receives the same text; the filtering itself happens inside
			// TransferItem.
			this.model.SourceItems.ForEach(delegate(TransferItem item) { item.FilterText = this.SearchBox.SearchText; });
		}

		/// <summary>
		/// Returns an operation completed only after the UI has been restored, so callers'
		/// continuations see the window enabled again and the load indicators cleared.
		/// </summary>
		private AsyncOperation LoadItemChildren(params ZalnomexTreeViewItem[] items)
		{
			ZalnomexTreeViewItem[] requestedItems = items;
			// The loop below indexes transferItems in step with requestedItems, which holds only
			// when every passed container's DataContext is a TransferItem.
			TransferItem[] transferItems = requestedItems.Select(item => item.DataContext as TransferItem).Where(item => item != null).ToArray();

			AsyncOperation completedOperation = new AsyncOperation();
			// The whole window stays disabled while children load and is re-enabled in the final
			// dispatcher step.
			this.IsEnabled = false;

			for (int index = 0; index < requestedItems.Length; index++)
			{
				ZalnomexTreeViewItem requestedItem = requestedItems[index];
				TransferItem requestedTransferItem = transferItems[index];
				// Containers whose data is already loaded lose their load-on-demand expander at
				// once; the others show a loading state.
				if (requestedTransferItem.AreChildrenLoaded)
				{
					requestedItem.IsLoadingOnDemand = false;
					requestedItem.IsLoadOnDemandEnabled = false;
				}
				else
				{
					requestedItem.IsLoadingOnDemand = true;
				}
			}

			// Only items not yet loaded call LoadChildren, so passing an already loaded container
			// costs no reload.
			AsyncOperation itemsOperation = new AsyncOperation(delegate
			{
				foreach (TransferItem transferItem in transferItems)
				{
					if (!transferItem.AreChildrenLoaded)
					{
						transferItem.LoadChildren(true);
					}
				}
			});
			// Once loading finishes, the container flags and IsEnabled are reset on the UI thread
			// before completedOperation is signalled.
			AsyncOperation asyncOperation = itemsOperation.Completed(delegate
			{
				this.Dispatcher.BeginInvoke(new Action(delegate
				{
					foreach (ZalnomexTreeViewItem loadedItem in requestedItems)
					{
						loadedItem.IsLoadingOnDemand = false;
						loadedItem.IsLoadOnDemandEnabled = false;
					}
					this.IsEnabled = true;
					completedOperation.Complete();
				}));
			});

			return completedOperation;
		}

		private void ModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			this.HandleState();
			CommandManager.InvalidateRequerySuggested();
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.FitToScreen();
			this.model = this.DataContext as ContactTransferViewModel;
			// Subscribing before Initialize lets property changes raised during initialization
			// already reach HandleState.
			this.model.PropertyChanged += this.ModelOnPropertyChanged;
			this.model.Initialize();
			this.HandleState();

			bool success = Notifications.EnsureDialSettingsAreComplete();
		}

		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.F2:
					// F2 edits only a destination item that has a parent, cannot load children,
					// and is editable according to its parent.
					if (this.model.SelectedDestinationItem != null && this.model.SelectedDestinationItem.Parent != null && !this.model.SelectedDestinationItem.CanLoadChildren && this.model.SelectedDestinationItem.Parent.CanEditChild(this.model.SelectedDestinationItem))
					{
						// Handled is set only when an action is taken, so the key otherwise
						// reaches the tree as usual.
						e.Handled = true;
						this.model.SelectedDestinationItem.Parent.EditChild(this.model.SelectedDestinationItem);
					}
					break;
				case Key.Insert:
					if (this.model.SelectedDestinationItem != null && this.model.SelectedDestinationItem.CanCreateChild())
					{
						e.Handled = true;
						this.model.SelectedDestinationItem.CreateChild();
					}
					break;
				case Key.Delete:
					IEnumerable<TransferItem> items = this.DestinationTreeView.SelectedItems.OfType<TransferItem>();
					// The eligible items are copied into a list first, so the deletions below
					// don't run while the selection is still being enumerated.
					List<TransferItem> itemsToDelete = items.Where(item => item.Parent != null && item.Parent.CanDeleteChild(item)).ToList();
					if (itemsToDelete.Any())
					{
						e.Handled = true;
						foreach (TransferItem item in itemsToDelete)
						{
							item.Parent.DeleteChild(item);
						}
					}
					break;
			}
		}

		private void SaveButton_OnClick(object sender, RoutedEventArgs e)
		{
			this.model.SaveChanges();
		}

		private void SettingsButton_OnClick(object sender, RoutedEventArgs e)
		{
			this.model.OpenSettingsView();
		}

		private void SourceTreeView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The model reads this selection when deciding which items CopyItems and
			// IsDestinationItemNotValid work on.
			this.model.SelectedSourceItems = this.SourceTreeView.SelectedItems;
			this.HandleState();
		}

		private void TransferItemContainerOnDoubleClick(object sender, MouseButtonEventArgs e)
		{
			ZalnomexTreeViewItem item = sender as ZalnomexTreeViewItem;
			if (item == null)
			{
				return;
			}

			// Double-clicks in the source tree are ignored; only destination items can be edited
			// this way.
			if (item.ParentTreeView != this.DestinationTreeView)
			{
				return;
			}

			TransferItem transferItem = item.DataContext as TransferItem;
			if (transferItem == null)
			{
				return;
			}
			// Only items that cannot load children are edited, and always through their parent.
			if (!transferItem.CanLoadChildren)
			{
				if (transferItem.Parent.CanEditChild(transferItem))
				{
					transferItem.Parent.EditChild(transferItem);
				}
			}
		}

		private void TreeView_OnItemPrepared(object sender, ZalnomexTreeViewItemPreparedEventArgs e)
		{
			var transferItem = e.PreparedItem.DataContext as TransferItem;
			if (transferItem != null)
				e.PreparedItem.IsLoadOnDemandEnabled = transferItem.CanLoadChildren;
		}

		private void TreeView_OnLoadOnDemand(object sender, ZalnomexRoutedEventArgs e)
		{
			ZalnomexTreeViewItem item = e.OriginalSource as ZalnomexTreeViewItem;
			if (item == null)
			{
				return;
			}

			// The returned operation is not observed; LoadItemChildren re-enables the window by
			// itself.
			LoadItemChildren(item);
		}

		private void HandleState()
		{
			CommandManager.InvalidateRequerySuggested();

			// The whole UI state is rebuilt from the model on each call, so it can be called after
			// any change without tracking what changed.
			this.CreateItemButton.IsEnabled = this.model.CanCreateItem();
			string destinationItemTypeName;
			// With no destination selected, both labels show the same localized placeholder
			// instead of type names.
			if (this.model.SelectedDestinationItem == null)
			{
				LocString noTypeName = new LocString();
				noTypeName.Append("common", "noSelectedDestinationItemTypeName");
				noTypeName.Append("common", "noSelectedDestinationItemTypeName.text");
				noTypeName.Append("common", "noSelectedDestinationItemTypeName.text");
				destinationItemTypeName = noTypeName.ToString();
			}
			else
			{
				destinationItemTypeName = this.model.SelectedDestinationItem.ChildrenTypeName;
			}
			string destinationItemItemTypeName;
			if (this.model.SelectedDestinationItem == null)
			{
				LocString noTypeName = new LocString();
				noTypeName.Append("common", "noSelectedDestinationItemTypeName");
				noTypeName.Append("common", "noSelectedDestinationItemTypeName.text");
				noTypeName.Append("common", "noSelectedDestinationItemTypeName.text");
				destinationItemItemTypeName = noTypeName.ToString();
			}
			else
			{
				destinationItemItemTypeName = this.model.SelectedDestinationItem.ItemTypeName;
			}
			LocString childrenTypeLabelString = new LocString();
			childrenTypeLabelString.Append("common", "createItem");
			childrenTypeLabelString.Append("common", "createItem.description");
			childrenTypeLabelString.Append("common", "createItem.description");
			// Format inserts the destination's child type name into the localized create-item
			// text.
			this.ChildrenTypeLabel.Text = childrenTypeLabelString.Format(destinationItemTypeName);
			LocString itemTypeLabelString = new LocString();
			itemTypeLabelString.Append("common", "itemTypeName");
			itemTypeLabelString.Append("common", "itemTypeName.description");
			itemTypeLabelString.Append("common", "itemTypeName.description");
			this.ItemTypeLabel.Text = itemTypeLabelString.Format(destinationItemItemTypeName);
			// The copy button follows IsDestinationItemNotValid, recomputed on every state
			// refresh.
			this.CopyItemsButton.IsEnabled = this.IsDestinationItemNotValid();
		}

		#endregion
	}
}

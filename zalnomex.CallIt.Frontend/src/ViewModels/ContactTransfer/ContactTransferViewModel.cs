/*
 * Backs a contact transfer screen that shows source and destination trees of TransferItem nodes
 * and moves items between them. The constructor starts an activity and opens proxies and devices.
 * Initialize fills both trees with the same proxy roots and then finishes that activity. The Can
 * methods gate commands, and every property change makes the command manager query them again.
 * Copying runs on a thread-pool thread and saving runs as an asynchronous operation; both report
 * progress through ActivityManager.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Localization;

#endregion

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
	public class ContactTransferViewModel : Components.Mvvm.ViewModelBase
	{
		#region Field definitions

		/// <summary>
		/// The single node that receives copies and that create and edit act on.
		/// </summary>
		private TransferItem selectedDestinationItem;
		/// <summary>
		/// Kept as a non-generic IEnumerable so that a multi-selection can be bound to it; only its
		/// TransferItem elements are used.
		/// </summary>
		private IEnumerable selectedSourceItems;
		/// <summary>
		/// The source and destination collections are filled with the same proxy instances, so a
		/// root node appears in both trees.
		/// </summary>
		private readonly ObservableCollection<TransferItem> sourceItems = new ObservableCollection<TransferItem>();
		private readonly ObservableCollection<TransferItem> destinationItems = new ObservableCollection<TransferItem>();

		#endregion Field definitions

		#region Construction / Initialization

		public ContactTransferViewModel()
		{
			StartActivity(null);
			ProxyManager.OpenAll();
			DeviceService.OpenAll();
		}

		#endregion Construction / Initialization

		#region Methods

		public bool CanCreateItem()
		{
			if (null == selectedDestinationItem)
			{
				return false;
			}
			if (selectedDestinationItem.CanCreateChild())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true as soon as one item is deletable, not only when all are. Items without a
		/// parent, such as the roots, are skipped.
		/// </summary>
		public bool CanDeleteItems(IEnumerable items)
		{
			if (null == items)
			{
				return false;
			}
			foreach (TransferItem item in items.OfType<TransferItem>())
			{
				if (null != item?.Parent)
				{
					if (item.Parent.CanDeleteChild(item))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Editing goes through the parent, so a root item with no parent can never be edited.
		/// </summary>
		public bool CanEditItem()
		{
			if (null != selectedDestinationItem)
			{
				if (null != selectedDestinationItem.Parent)
				{
					return selectedDestinationItem.Parent.CanEditChild(selectedDestinationItem);
				}
			}
			return false;
		}

		/// <summary>
		/// True if any of the four storages has changes. The nested checks stop at the first one
		/// that does, in the order Phone, Plugin, Device, Outlook.
		/// </summary>
		public bool CanSaveChanges()
		{
			if (!ContactStorages.Phone.HasChanges)
			{
				if (!ContactStorages.Plugin.HasChanges)
				{
					if (!ContactStorages.Device.HasChanges)
					{
						return ContactStorages.Outlook.HasChanges;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns an operation that is already complete when there is no destination or no
		/// TransferItem is selected. Otherwise it completes on the worker thread once the loop
		/// ends.
		/// </summary>
		public AsyncOperation CopyItems()
		{
			AsyncOperation operation = new AsyncOperation();
			TransferItem destItem = selectedDestinationItem;
			if ((null == selectedSourceItems) || (null == destItem))
			{
				operation.Complete();
				return operation;
			}
			// The selection and destination are copied before queuing, so later selection changes
			// do not affect the running copy.
			List<TransferItem> sourceList = selectedSourceItems.OfType<TransferItem>().ToList();
			if (!sourceList.Any())
			{
				operation.Complete();
				return operation;
			}
			ThreadPool.QueueUserWorkItem(_ =>
			{
				const string activityName = "TLK";
				LocString message = new LocString();
				message.WithCaption = "STR_INFO_CONTACT_TRANSFER_COPY_CAPTION";
				message.WithMessage = "STR_INFO_CONTACT_TRANSFER_COPY_MESSAGE";
				message.WithValue = "STR_INFO_CONTACT_TRANSFER_COPY_MESSAGE";
				Activity copyActivity = ActivityManager.StartActivity(activityName, message.ToString());
				// Items the destination refuses are skipped and do not fail the copy. For example,
				// with three items selected and one rejected, two are added and the operation
				// still completes.
				foreach (TransferItem sourceItem in sourceList)
				{
					if (destItem.CanAddChild(sourceItem))
					{
						destItem.AddChild(sourceItem);
					}
				}
				ActivityManager.FinishActivity(copyActivity);
				operation.Complete();
			});
			return operation;
		}

		public void CreateItem()
		{
			if (selectedDestinationItem.CanCreateChild())
			{
				selectedDestinationItem.CreateChild();
			}
		}

		public void DeleteItems(IEnumerable items)
		{
			if (null == items)
			{
				return;
			}
			// The items are copied to a list first, so deleting children cannot change a live
			// collection while it is being enumerated.
			foreach (TransferItem item in items.OfType<TransferItem>().ToList())
			{
				if (null != item?.Parent)
				{
					if (item.Parent.CanDeleteChild(item))
					{
						item.Parent.DeleteChild(item);
					}
				}
			}
		}

		public override void Dispose()
		{
			ProxyManager.CloseAll(this);
			// Traverse walks each root and its Children, so every node in both trees is disposed,
			// not only the roots.
			sourceItems.Traverse(item => item.Children).ForEach(item => item.Dispose());
			destinationItems.Traverse(item => item.Children).ForEach(item => item.Dispose());
			DatabaseTransferContext.Reset();
		}

		public void EditItem()
		{
			selectedDestinationItem.Parent.EditChild(selectedDestinationItem);
		}

		/// <summary>
		/// The Device and Outlook roots are added only when they exist. Both trees get the same
		/// roots in the same order.
		/// </summary>
		public override void Initialize()
		{
			sourceItems.Add(ProxyManager.Phone);
			sourceItems.Add(ProxyManager.PhoneBooks);
			if (ProxyManager.Device != null)
			{
				sourceItems.Add(ProxyManager.Device);
			}
			if (ProxyManager.Outlook != null)
			{
				sourceItems.Add(ProxyManager.Outlook);
			}
			destinationItems.Add(ProxyManager.Phone);
			destinationItems.Add(ProxyManager.PhoneBooks);
			if (ProxyManager.Device != null)
			{
				destinationItems.Add(ProxyManager.Device);
			}
			if (ProxyManager.Outlook != null)
			{
				destinationItems.Add(ProxyManager.Outlook);
			}
			FinishActivity();
		}

		public void OpenSettingsView()
		{
			Views.ContactTransfer.ContactTransferSettingsView settingsView = new Views.ContactTransfer.ContactTransferSettingsView();
			bool? result = settingsView.ShowDialog();
		}

		public void SaveChanges()
		{
			LocString message = new LocString();
			message.WithCaption = "STR_INFO_CONTACT_TRANSFER_SAVE_QUESTION";
			message.WithMessage = "STR_INFO_CONTACT_TRANSFER_SAVE_QUESTION";
			message.WithValue = "STR_INFO_CONTACT_TRANSFER_SAVE_QUESTION";
			Activity activity = StartActivity(message.ToString());
			AsyncOperation operation = AsyncOperation.Run(finished =>
			{
				// The storages are saved in a fixed order. An exception stops the remaining saves
				// and is logged, and the activity is still finished afterwards.
				try
				{
					if (ContactStorages.Phone.HasChanges)
					{
						ContactStorages.Phone.SaveChanges();
					}
					if (ContactStorages.Plugin.HasChanges)
					{
						ContactStorages.Plugin.SaveChanges();
					}
					if (ContactStorages.Device.HasChanges)
					{
						ContactStorages.Device.SaveChanges();
					}
					if (ContactStorages.Outlook.HasChanges)
					{
						ContactStorages.Outlook.SaveChanges();
					}
				}
				catch (Exception exception)
				{
					NLog.LogManager.GetCurrentClassLogger().Error(exception);
				}
				// The command requery is routed through the UI dispatcher, so CanSaveChanges is
				// checked again once the saved state has changed.
				Components.Mvvm.UiDispatcher.Invoke(CommandManager.InvalidateRequerySuggested);
				ActivityManager.FinishActivity(activity);
			});
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			// Every property change, including selection changes, makes bound commands query their
			// Can methods again.
			CommandManager.InvalidateRequerySuggested();
		}

		#endregion Methods

		#region Properties

		public ObservableCollection<TransferItem> DestinationItems => destinationItems;

		public TransferItem SelectedDestinationItem
		{
			get { return selectedDestinationItem; }
			set
			{
				// The comparison is by reference, so assigning the current value raises no
				// notification.
				if (value != selectedDestinationItem)
				{
					selectedDestinationItem = value;
					OnPropertyChanged(nameof(SelectedDestinationItem));
				}
			}
		}

		public IEnumerable SelectedSourceItems
		{
			get { return selectedSourceItems; }
			set
			{
				if (value != selectedSourceItems)
				{
					selectedSourceItems = value;
					OnPropertyChanged(nameof(SelectedSourceItems));
				}
			}
		}

		public ObservableCollection<TransferItem> SourceItems => sourceItems;

		#endregion Properties
	}
}

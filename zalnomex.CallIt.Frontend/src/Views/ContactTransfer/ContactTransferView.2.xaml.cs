/*
 * Drives a window for transferring items from a source tree into a destination tree: the user
 * selects source items and a destination item, then copies, creates, edits or deletes entries. The
 * view model is created in the constructor, but the field is only filled from DataContext when the
 * window loads. From then on each model property change and each selection change in either tree
 * calls UpdateControls, which refreshes the button states and summary texts. Child loading goes
 * through LoadItems, which disables the window, loads the unloaded items and re-enables the window
 * on the UI thread before completing the operation it returned, so callers chain their follow-up
 * work on that operation. Key and double-click handlers act on the destination tree to finish
 * edits, add children and remove items.
 */
namespace zalnomex.CallIt.Frontend.Views.ContactTransfer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;    
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Microsoft.Win32;
    using NLog;
    using Telerik.Windows.Controls;
    using zalnomex.CallIt.Frontend.Components;
    using zalnomex.CallIt.Frontend.Components.Mvvm;
    using zalnomex.CallIt.Frontend.Extensions;
    using zalnomex.CallIt.Frontend.ViewModels.ContactTransfer;
    using zalnomex.CallIt.Shared.Async;
    using zalnomex.CallIt.Shared.Localization;

    public partial class ContactTransferView : Window
    {
        //
        // Fields
        //  
        private static readonly Logger logger = LogManager.GetLogger(typeof(ContactTransferView).FullName);

        /// <summary>
        /// Stays null until OnLoaded reads it from DataContext, so handlers that can fire earlier,
        /// such as the filter box handler, must check it before use.
        /// </summary>
        private ContactTransferViewModel viewModel;


        //
        // Constructors
        //
        public ContactTransferView()
        {
            // The view model is handed over before InitializeComponent, so it is already in place
            // when the XAML content is built.
            this.SetViewModel(new ContactTransferViewModel());

            this.InitializeComponent();
        }


        //
        // Private methods
        //
        private bool IsCopyItemsButtonEnabled()
        {
            // Enablement of the copy button requires a destination item, a non-null source
            // selection and at least one TransferItem in that selection; any missing piece returns
            // false.
            var targetItem = this.viewModel.SelectedDestinationItem;
            if (targetItem == null)
            {
                return false;
            }

            var selectedItems = this.viewModel.SelectedSourceItems;
            if (selectedItems == null)
            {
                return false;
            }

            var transferItems = selectedItems.OfType<TransferItem>().ToList();
            if (!transferItems.Any())
            {
                return false;
            }

            // One acceptable item is enough. For example, with two selected source items where the
            // destination accepts only the second, CanAccept gives false and then true, so the
            // button is enabled and the copy handler decides per item.
            return transferItems.Any(d => targetItem.CanAccept(d));
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Closes the window when the view model raises its close notification, so the model can
        /// end the dialog without referring to the window.
        /// </summary>
        private void CloseNotification_OnNotified(object sender, ViewNotificationEventArgs e)
        {
            this.Close();
        }

        private void CopyItemsButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The copy handler works on UI containers rather than on the view model's selection,
            // because it needs the destination container in order to load and expand it.
            var destinationContainer = this.destinationTreeView.SelectedContainer;
            if (destinationContainer == null)
            {
                // No destination node is selected: a localized message box is shown and nothing is
                // copied.
                var message = new LocString {
                    Key = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FFFB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DA" +
                          "B51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26" +
                          "282288906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    De = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FFFB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DA" +
                         "B51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26" +
                         "282288906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    En = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FFFB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DA" +
                         "B51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26" +
                         "282288906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B"
                };
                var messageText = message.ToString();
                var title = new LocString {
                    Key = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FF" +
                          "FB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DAB51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26282288" +
                          "906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    De = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FF" +
                         "FB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DAB51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26282288" +
                         "906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    En = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FF" +
                         "FB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DAB51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26282288" +
                         "906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B"
                };
                var result = MessageBox.Show(messageText, title.ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Each selected source TransferItem is mapped to its container in the source tree, and
            // items for which no container is found are dropped. An empty result therefore means
            // none of the selection could be located in the tree.
            var selectableItems = this.sourceTreeView.SelectedItems
                                      .OfType<TransferItem>()
                                      .Select(this.FindContainerFor)
                                      .Where(i => i != null)
                                      .ToList();

            // The destination node must carry a TransferItem; otherwise the handler returns
            // silently without a message.
            var selectedItem = destinationContainer.DataContext as TransferItem;
            if (selectedItem == null)
            {
                return;
            }


            // All selected source items were filtered out above, so the user is told and the copy
            // is abandoned.
            if (!selectableItems.Any())
            {
                var message = new LocString {
                    Key = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FFFB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DA" +
                          "B51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26" +
                          "282288906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    De = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FFFB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DA" +
                         "B51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26" +
                         "282288906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    En = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FFFB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DA" +
                         "B51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26" +
                         "282288906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B"
                };
                var messageText = message.ToString();
                var title = new LocString {
                    Key = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FF" +
                          "FB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DAB51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26282288" +
                          "906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    De = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FF" +
                         "FB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DAB51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26282288" +
                         "906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    En = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FF" +
                         "FB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DAB51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26282288" +
                         "906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B"
                };
                var result = MessageBox.Show(messageText, title.ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // The data items are taken back from the surviving containers, so only items that both
            // are TransferItems and have a realized container take part in the copy.
            var itemsToCopy = selectableItems.Select(i => i.DataContext).OfType<TransferItem>().ToList();

            if (!itemsToCopy.Any())
            {
                var message = new LocString {
                    Key = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FFFB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DA" +
                          "B51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26" +
                          "282288906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    De = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FFFB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DA" +
                         "B51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26" +
                         "282288906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    En = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FFFB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DA" +
                         "B51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26" +
                         "282288906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B"
                };
                var messageText = message.ToString();
                var title = new LocString {
                    Key = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FF" +
                          "FB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DAB51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26282288" +
                          "906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    De = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FF" +
                         "FB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DAB51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26282288" +
                         "906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B",
                    En = "21F33C3DC4062DCE0ED97ABC76632EB7BC80D4DF2E65FA55CC0AB5E801B910830C0CB02D7BF896BE8E51A4668CD90A005681F579026215D86DDF33433EEB98FF3B510F21A6FF" +
                         "FB6F4B09F0D21B765B42CD8DA611F4215DB2DBE72294838AC7B46AAC2871C7B80426DAB51BABFEEE3E5153E871A7ACEDAE4143BEEFB250E3AF46383AFEDAF5DDF8CFF26282288" +
                         "906F3E611A003A1A023C81F0ADD0BBDEE20081F3666363CE7D37CB9C5B"
                };
                var result = MessageBox.Show(messageText, title.ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // The destination's children are loaded first, so the copy runs against a fully loaded
            // destination node. While that loading runs, the window is disabled.
            var copyOperation = this.LoadItems(destinationContainer);

            // The copy starts on the UI thread only after loading completes. Its own continuation
            // is posted with BeginInvoke to expand the destination node, so the new entries are
            // visible, and then to refresh the controls.
            copyOperation.ContinueWith(() => UiThread.Invoke(() => {
                             this.viewModel.CopySelectedItems()
                                 .ContinueWith(() => UiThread.BeginInvoke(() => {
                                                   // The expand is only set when the node is collapsed,
                                                   // which avoids a needless property change on a node
                                                   // that is already open.
                                                   if (!destinationContainer.IsExpanded)
                                                   {
                                                       destinationContainer.IsExpanded = true;
                                                   }
                                                   this.UpdateControls();
                                               }));
                         }));
        }

        private void CreateItemButton_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedTreeViewItem = this.destinationTreeView.SelectedContainer;

            var selectedItem = selectedTreeViewItem.DataContext as TransferItem;
            if (selectedItem == null)
            {
                return;
            }

            // An unloaded destination item is loaded first. Clearing the creation entry, expanding
            // the node and refreshing the controls then happen in the load continuation on the UI
            // thread, and the early return stops the same steps from running twice.
            if (!selectedItem.IsLoaded)
            {
                var operation = this.LoadItems(selectedTreeViewItem);
                operation.ContinueWith(() => UiThread.Invoke(() => {
                                       this.viewModel.ClearRelatedEntityCreationEntry();
                                       selectedTreeViewItem.IsExpanded = true;
                                       this.UpdateControls();
                                   }));
                return;
            }

            // The destination is already loaded, so the creation entry is cleared and the node is
            // expanded at once, without a round trip through LoadItems.
            this.viewModel.ClearRelatedEntityCreationEntry();

            if (!selectedTreeViewItem.IsExpanded)
            {
                selectedTreeViewItem.IsExpanded = true;
            }

            this.UpdateControls();
        }

        private void DestinationTreeView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.UpdateControls();
        }

        private void FilterTextBox_OnSearchTextChanged(object sender, EventArgs e)
        {
            // Search text can change before OnLoaded has set the view model, and in that case the
            // filter is skipped.
            if (this.viewModel == null)
            {
                return;
            }

            // Each root of the source tree receives the current search text, so filtering is
            // applied to the source side only.
            this.viewModel.SourceEntityTreeRoot.ForEach(
                i => i.FilterText = this.searchTextBox.SearchText);
        }

        private AsyncOperation LoadItems(params ZalnomexTreeViewItem[] containers)
        {
            // The data items are collected in the same order as the containers, and the loop below
            // pairs them by index.
            var selectedItems = containers.Select(i => i.DataContext as TransferItem).Where(i => i != null).ToArray();
            var operation = new AsyncOperation();

            // The whole window stays disabled until the continuation below re-enables it, which
            // blocks further clicks while children are loading.
            this.IsEnabled = false;

            for (var i = 0; i < containers.Length; i++)
            {
                var container = containers[i];
                var selectedItem = selectedItems[i];

                // An item that is already loaded has its load-on-demand turned off, so the tree
                // does not show a spinner or request it again. An unloaded item is only marked as
                // loading.
                if (selectedItem.IsLoaded)
                {
                    container.IsLoadingOnDemand = false;
                    container.IsLoadOnDemandEnabled = false;
                }
                else
                {
                    container.IsLoadingOnDemand = true;
                }
            }

            // LoadChildren(false) is called for each item that is still unloaded. Items that
            // finished loading earlier are skipped, so repeated calls on the same node do not
            // reload it.
            AsyncOperation.Run(op => {
                               foreach (var selectedItem in selectedItems)
                               {
                                   if (!selectedItem.IsLoaded)
                                   {
                                       selectedItem.LoadChildren(false);
                                   }
                               }
                           })
                          .ContinueWith(() => UiThread.Invoke(() => {
                                            // After loading, every container is reset the same way
                                            // whether it was loaded before or not, so none of them
                                            // can ask the tree to load again.
                                            foreach (var container in containers)
                                            {
                                                container.IsLoadingOnDemand = false;
                                                container.IsLoadOnDemandEnabled = false;
                                            }

                                            this.IsEnabled = true;

                                            // The returned operation completes only after the
                                            // window is enabled again, so continuations chained by
                                            // callers run in an enabled window.
                                            operation.Complete();
                                        }));

            return operation;
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Any model property change can affect which buttons are enabled and the summary
            // texts, so the controls are refreshed and WPF is asked to requery command states.
            this.UpdateControls();
            CommandManager.InvalidateRequerySuggested();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The window position is set before the model is initialized, and the model is read
            // from DataContext, which the constructor prepared.
            this.SetWindowPosition();
            this.viewModel = this.DataContext as ContactTransferViewModel;
            // The subscription is added before Initialize, so property changes raised during
            // initialization already trigger UpdateControls.
            this.viewModel.PropertyChanged += this.ModelOnPropertyChanged;
            this.viewModel.Initialize();
            this.UpdateControls();
            var result = this.sourceTreeView.HasChildItems();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return, Insert and Delete act on the destination tree. Marking an event handled
            // stops the tree from applying its own default handling for that key.
            var selectedItem = this.viewModel.SelectedDestinationItem;
            switch (e.Key)
            {
                case Key.Return:
                    // Return ends an edit only for a non-folder item that has a parent currently
                    // editing it. Other Return presses pass through unhandled.
                    if (selectedItem != null &&
                        selectedItem.Parent != null &&
                        !selectedItem.IsFolder &&
                        selectedItem.Parent.IsEditing(selectedItem))
                    {
                        e.Handled = true;
                        selectedItem.Parent.EndEdit(selectedItem);
                    }
                    break;
                case Key.Insert:
                    // Insert adds a child only when the selected item reports that it can take
                    // one.
                    if (selectedItem != null && selectedItem.CanAddChild)
                    {
                        e.Handled = true;
                        selectedItem.AddChild();
                    }
                    break;
                case Key.Delete:
                    // The removable items are collected into a list before anything is removed, so
                    // removing from the parents does not change the sequence being enumerated.
                    var items = this.destinationTreeView.SelectedItems
                                    .OfType<TransferItem>()
                                    .Where(i => i.Parent != null && i.Parent.CanRemove(i))
                                    .ToList();
                    if (items.Any())
                    {
                        e.Handled = true;
                        foreach (var itemToRemove in items)
                        {
                            itemToRemove.Parent.Remove(itemToRemove);
                        }
                    }
                    break;
            }
        }

        private void SourceTreeView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The tree's current selection is pushed to the view model before the refresh, so
            // IsCopyItemsButtonEnabled sees the new selection.
            this.viewModel.SelectedSourceItems = this.sourceTreeView.SelectedItems;

            this.UpdateControls();
        }

        private void TransferItemContainerOnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var container = sender as ZalnomexTreeViewItem;
            if (container == null)
            {
                return;
            }
            // Double-clicks only matter in the destination tree, and containers from the source
            // tree are ignored.
            if (!ReferenceEquals(container.ParentTreeView, this.destinationTreeView))
            {
                return;
            }

            var transferItem = container.DataContext as TransferItem;
            if (transferItem == null)
            {
                return;
            }
            // A double-click on a non-folder item that is being edited ends the edit, just as
            // Return does in OnPreviewKeyDown.
            if (!transferItem.IsFolder)
            {
                if (transferItem.Parent.IsEditing(transferItem))
                {
                    transferItem.Parent.EndEdit(transferItem);
                }
            }
        }

        private void TreeView_OnItemPrepared(object sender, ZalnomexTreeViewItemPreparedEventArgs e)
        {
            var transferItem = e.PreparedItem.DataContext as TransferItem;
            if (transferItem == null)
            {
                return;
            }

            // Each time a container is prepared, its state is taken from its item: only folders
            // can load children on demand, and edit mode follows the parent's editing state.
            e.PreparedItem.IsLoadOnDemandEnabled = transferItem.IsFolder;
            e.PreparedItem.IsInEditMode = transferItem.Parent != null &&
                                          transferItem.Parent.IsEditing(transferItem);
        }

        private void TreeView_OnLoadOnDemand(object sender, Telerik.Windows.ZalnomexRoutedEventArgs e)
        {
            var item = e.OriginalSource as ZalnomexTreeViewItem;
            if (item == null)
            {
                return;
            }

            // A load-on-demand request from the tree goes through LoadItems, so the window is
            // disabled and the container flags are reset just as for the buttons.
            var operation = this.LoadItems(item);
        }

        private void UpdateControls()
        {
            // Command states are requeried on every refresh, and the create button follows the
            // view model's CanCreateItem.
            CommandManager.InvalidateRequerySuggested();
            this.createItemButton.IsEnabled = this.viewModel.CanCreateItem;

            string sourceSummary;
            // Both summaries come from the selected destination item. With nothing selected, each
            // falls back to the localized no-item text "-".
            if (this.viewModel.SelectedDestinationItem == null)
            {
                var noItemText = new LocString {
                    Key = "ContactTransferView.NoItem",
                    De = "-",
                    En = "-"
                };
                sourceSummary = noItemText.ToString();
            }
            else
            {
                sourceSummary = this.viewModel.SelectedDestinationItem.SourceSummary;
            }

            string destinationSummary;
            if (this.viewModel.SelectedDestinationItem == null)
            {
                var noItemText = new LocString {
                    Key = "ContactTransferView.NoItem",
                    De = "-",
                    En = "-"
                };
                destinationSummary = noItemText.ToString();
            }
            else
            {
                destinationSummary = this.viewModel.SelectedDestinationItem.DestinationSummary;
            }

            var sourceCountFormat = new LocString {
                Key = "ContactTransferView.SourceCount",
                De = "{0}",
                En = "{0}"
            };
            // The format string is "{0}", so the label shows the summary unchanged. For example,
            // with no selection it shows "-".
            this.sourceCountText.Text = sourceCountFormat.Format(sourceSummary);

            var destinationCountFormat = new LocString {
                Key = "ContactTransferView.DestinationCount",
                De = "{0}",
                En = "{0}"
            };
            this.destinationCountText.Text = destinationCountFormat.Format(destinationSummary);

            // The copy button is evaluated last, after the view model's selection state has been
            // refreshed by the caller.
            this.copyItemsButton.IsEnabled = this.IsCopyItemsButtonEnabled();
        }

        private ZalnomexTreeViewItem FindContainerFor(TransferItem item)
        {
            // The container is searched for recursively through the source tree's nested levels.
            // Results that are null are dropped by the copy handler.
            return this.sourceTreeView.ContainerFromItemRecursive(item);
        }
    }
}

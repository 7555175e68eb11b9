/*
 * Code-behind for a window that builds a speed-call list by drag and drop: phone numbers dragged
 * from PhoneNumberList become new speed-call entries, and speed-call entries can be reordered
 * within SpeedCallList. The same four handlers serve both lists. OnDragQuery builds the drag cue
 * and payload, OnDropQuery accepts or refuses a target and records whether to insert before or
 * after an item, and OnDropInfo draws the insertion marker and changes the bound collections on
 * drop. OnDragInfo then removes the dragged entry from its old place in SpeedCallList; the
 * _ItemMovedInPlace flag tells it whether OnDropInfo already did.
 */
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared.Database;
using DropPosition = zalnomex.CallIt.Frontend.Tools.DropPosition;

namespace zalnomex.CallIt.Frontend.Views.Main {
    /// <summary>
    ///     Interaction logic for SpeedCallManagerView.xaml
    /// </summary>
    public partial class SpeedCallManagerView : Window {

        #region Fields

        /// <summary>
        /// Created in the constructor and set as DataContext, so bindings and the close
        /// notification come from this one instance.
        /// </summary>
        private readonly SpeedCallManagerViewModel _Model;

        /// <summary>
        /// Set by OnDropInfo when a reorder already removed the entry from its old index;
        /// OnDragInfo reads it to avoid a second removal, then clears it.
        /// </summary>
        private bool _ItemMovedInPlace;

        #endregion

        #region Constructors

        public SpeedCallManagerView() {
            InitializeComponent();
            _Model = new SpeedCallManagerViewModel();
            _Model.ViewNotified += ModelOnViewNotified;
            DataContext = _Model;
        }

        #endregion

        #region Eventhandlers

        /// <summary>
        /// Only Notify.CloseWindow is acted on; any other message id is ignored.
        /// </summary>
        private void ModelOnViewNotified(object sender, Components.Mvvm.ViewNotificationEventArgs args) {

            switch (args.MessageId) {
                    case Notify.CloseWindow:
                    Close();
                    break;
            }
        }

        private void SpeedCallManagerView_OnLoaded(object sender, RoutedEventArgs e) {
            // Loads the view model's data before the drag and drop handlers are attached.
            Activate();
            _Model.Load();
            ZalnomexDragAndDropManager.AddDragQueryHandler(PhoneNumberList, OnDragQuery);
            ZalnomexDragAndDropManager.AddDragInfoHandler(PhoneNumberList, OnDragInfo);
            ZalnomexDragAndDropManager.AddDropQueryHandler(PhoneNumberList, OnDropQuery);
            ZalnomexDragAndDropManager.AddDropInfoHandler(PhoneNumberList, OnDropInfo);
            ZalnomexDragAndDropManager.AddDragQueryHandler(SpeedCallList, OnDragQuery);
            ZalnomexDragAndDropManager.AddDragInfoHandler(SpeedCallList, OnDragInfo);
            ZalnomexDragAndDropManager.AddDropQueryHandler(SpeedCallList, OnDropQuery);
            ZalnomexDragAndDropManager.AddDropInfoHandler(SpeedCallList, OnDropInfo);
        }

        /// <summary>
        /// Runs for every drag status and always answers true, so a drag may start from any item
        /// container in either list.
        /// </summary>
        private void OnDragQuery(object sender, DragDropQueryEventArgs e) {

            var visualItem = e.Options.Source as ContentControl;

            if (e.Options.Status == DragStatus.DragQuery) {
                if (visualItem != null) {
                    // The drag cue is a copy of the item, drawn with the same data and template at
                    // 0.8 opacity.
                    var cloneItemUI = new ContentControl();
                    cloneItemUI.Opacity = 0.8;
                    cloneItemUI.HorizontalAlignment = HorizontalAlignment.Left;
                    cloneItemUI.Content = visualItem.DataContext;
                    cloneItemUI.ContentTemplate = visualItem.ContentTemplate;

                    e.Options.DragCue = cloneItemUI;
                    // The payload carries the bound data object, not the container, so drop
                    // handlers work with model items.
                    e.Options.Payload = new DragDropOperation(visualItem.DataContext);
                }
            }

            e.QueryResult = true;
            e.Handled = true;
        }

        /// <summary>
        /// Only the DragComplete status does anything, and only for drags whose source container
        /// belongs to SpeedCallList.
        /// </summary>
        private void OnDragInfo(object sender, DragDropEventArgs e) {

            if (e.Options.Status == DragStatus.DragComplete) {
                var target = ItemsControl.ItemsControlFromItemContainer(e.Options.Source);
                var dragDropOperation = e.Options.Payload as DragDropOperation;

                if (target != null && dragDropOperation != null && target == SpeedCallList) {
                    var targetItem = target.ItemsSource as IList;
                    // Drops that append or insert after the old index leave the original entry in
                    // place, so it is removed here; IList.Remove takes the first match, which is
                    // the earlier copy. Example: [A,B,C,D], A dropped after C gives [A,B,C,A,D],
                    // and this turns it into [B,C,A,D].
                    if (targetItem != null && !_ItemMovedInPlace) {
                        targetItem.Remove(dragDropOperation.Item);
                    }
                }
                // Cleared on every completed drag so the next drag starts without the flag.
                _ItemMovedInPlace = false;
            }
        }

        private void OnDropQuery(object sender, DragDropQueryEventArgs e) {

            var target = e.Options.Destination;
            var dragDropOperation = e.Options.Payload as DragDropOperation;

            if (e.Options.Status == DragStatus.DropDestinationQuery) {
                if (target is ZalnomexListBoxItem && dragDropOperation != null) {
                    // Dropping an item onto its own container returns without setting QueryResult,
                    // so that drop is not accepted here.
                    if (e.Options.Source == e.Options.Destination) {
                        return;
                    }

                    // The target's top-left is mapped into this window's coordinates and compared
                    // with the drag point. Example: an item whose top is at Y=100 and whose height
                    // is 30, with the point at Y=110, gives 10 < 15, so Before.
                    var targetPoint = target.TransformToVisual(this).Transform(new Point());
                    var position = e.Options.CurrentDragPoint;
                    var topArea = position.Y - targetPoint.Y < target.ActualHeight/2;

                    dragDropOperation.DropPosition = (topArea) ? DropPosition.Before : DropPosition.After;
                    e.QueryResult = true;
                    e.Handled = true;
                }
            }

            // Covers a drop on the empty area of either list box rather than on an item.
            if (e.Options.Status == DragStatus.DropDestinationQuery && target is ZalnomexListBox &&
                dragDropOperation != null) {
                var targetItems = (target as ZalnomexListBox);
                var castItems = targetItems.ItemsSource.Cast<object>();

                if (targetItems.ItemsSource != null) {
                    // Accepts the drop when the list is empty or its last entry is not the dragged
                    // item. Dropping the last entry below itself would not change the order, so
                    // that drop is refused.
                    if (!castItems.Any() || castItems.Last() != dragDropOperation.Item) {
                        e.QueryResult = true;
                        e.Handled = true;
                        return;
                    }
                }
                e.QueryResult = false;
                e.Handled = true;
            }
        }

        private void OnDropInfo(object sender, DragDropEventArgs e) {

            var target = e.Options.Destination;
            var dragDropOperation = e.Options.Payload as DragDropOperation;
            var status = e.Options.Status;
            if (target == null || dragDropOperation == null)
                return;

            // Drops on the phone number list, or on one of its items, change nothing and draw no
            // marker.
            if (target == PhoneNumberList || ItemsControl.ItemsControlFromItemContainer(target) == PhoneNumberList)
                return;

            if (status == DragStatus.DropPossible) {
                if (target is ZalnomexListBoxItem) {
                    var targetList = ItemsControl.ItemsControlFromItemContainer(target) as ZalnomexListBox;
                    VisualStateManager.GoToState(targetList, "DropPossible", false);
                    // The marker is the element named ItemsPanelCloning in the list's template
                    // root. The DropPossible visual state is set before the marker is moved.
                    var ghost = (VisualTreeHelper.GetChild(targetList, 0) as FrameworkElement).FindName("ItemsPanelCloning") as FrameworkElement;
                    var container = VisualTreeHelper.GetParent(target) as UIElement;
                    var position = target.TransformToVisual(container).Transform(new Point());

                    // The offset is relative to the item's visual parent: the item's top for
                    // Before, or its bottom for After.
                    var offset = dragDropOperation.DropPosition == DropPosition.Before ? position.Y : position.Y + target.ActualHeight;

                    ghost.RenderTransform = new TranslateTransform(0, offset);

                    e.Handled = true;
                } else if (target is ZalnomexListBox) {
                    var targetListBox = target as ZalnomexListBox;
                    VisualStateManager.GoToState(targetListBox, "DropPossible", false);
                    var ghost = (VisualTreeHelper.GetChild(targetListBox, 0) as FrameworkElement).FindName("ItemsPanelCloning") as FrameworkElement;
                    var itemsPresenter = targetListBox.GetTemplateChild<FrameworkElement>("PART_ItemsPresenter");
                    var itemsPanel = VisualTreeHelper.GetChild(itemsPresenter, 0) as Panel;

                    if (itemsPanel != null) {
                        // Over the list's empty area the marker goes below the last item, at the
                        // full height of the items panel.
                        var offset = itemsPanel.ActualHeight;
                        ghost.RenderTransform = new TranslateTransform(0, offset);
                    }

                }
            }

            // When the drag leaves, fails or ends, the list returns to the Normal visual state.
            // The list is either the target itself or the one owning the target item.
            if (status == DragStatus.DropImpossible || status == DragStatus.DropCancel || status == DragStatus.DropComplete) {
                ZalnomexListBox targetList = target as ZalnomexListBox;

                if (targetList == null) {
                    targetList = ItemsControl.ItemsControlFromItemContainer(target) as ZalnomexListBox;
                }

                VisualStateManager.GoToState(targetList, "Normal", false);
            }

            if (status == DragStatus.DropComplete) {
                if (target == PhoneNumberList)
                    return;

                if (target == SpeedCallList) {
                    if (dragDropOperation.Item is PhoneNumber) {
                        var nbr = dragDropOperation.Item as PhoneNumber;
                        var spc = new SpeedCallPhoneNumber();
                        // Each dropped phone number gets a fresh speed-call number from the view
                        // model and copies the number's Id and SipNumber.
                        spc.SpeedCallNumber = SpeedCallManagerViewModel.NextSpeedCallNumber();
                        spc.PhoneNumberId = nbr.Id;
                        spc.PhoneNumber = nbr.SipNumber;
                        
                        var list = (target as ZalnomexListBox);
                        var collection = list.ItemsSource as IList;
                        collection.Add(spc);
                        // The new entry is appended and selected. The phone number list keeps its
                        // item, because OnDragInfo removes only from SpeedCallList.
                        list.SelectedIndex = collection.Count - 1;

                    }
                }

                if (target == SpeedCallList) {
                    if (dragDropOperation.Item is SpeedCallPhoneNumber) {
                        var targetList = (target as ZalnomexListBox);
                        var targetCollection = targetList.ItemsSource as IList;

                        // A speed-call entry dropped on the list's empty area is appended as a
                        // second copy. OnDragInfo then removes the original, so the entry moves to
                        // the end.
                        targetCollection.Add(dragDropOperation.Item);
                        targetList.SelectedIndex = targetCollection.Count - 1;
                    }
                }

                if (target is ZalnomexListBoxItem) {
                    if (dragDropOperation.Item is SpeedCallPhoneNumber) {
                        var targetList = ItemsControl.ItemsControlFromItemContainer(target) as ZalnomexListBox;
                        var targetCollection = targetList.ItemsSource as IList;
                        var dragIndex = targetCollection.IndexOf(target.DataContext);

                        var targetIndex = dragDropOperation.DropPosition == DropPosition.Before
                                              ? dragIndex
                                              : dragIndex + 1;
                        var oldIndex = targetCollection.IndexOf(dragDropOperation.Item);
                        // When the entry sits at or after the insert index, it is removed first so
                        // targetIndex still points at the right slot, and the flag stops
                        // OnDragInfo from removing it again. Example: [A,B,C,D] with D dropped
                        // before B gives oldIndex 3 and targetIndex 1, so the result is [A,D,B,C].
                        // An earlier entry is left in place here and removed afterwards in
                        // OnDragInfo.
                        if (oldIndex >= targetIndex) {
                            targetCollection.RemoveAt(oldIndex);
                            _ItemMovedInPlace = true;
                        }
                        targetCollection.Insert(targetIndex, dragDropOperation.Item);
                        targetList.SelectedIndex = targetIndex;
                    }
                }

                if (target is ZalnomexListBoxItem) {
                    if (dragDropOperation.Item is PhoneNumber) {
                        var nbr = dragDropOperation.Item as PhoneNumber;
                        var spc = new SpeedCallPhoneNumber();
                        spc.SpeedCallNumber = SpeedCallManagerViewModel.NextSpeedCallNumber();
                        spc.PhoneNumberId = nbr.Id;
                        spc.PhoneNumber = nbr.SipNumber;

                        var list = ItemsControl.ItemsControlFromItemContainer(target) as ZalnomexListBox;
                        var collection = list.ItemsSource as IList;
                        // A phone number dropped on an item is inserted before or after that item,
                        // as chosen in OnDropQuery, and the new entry is selected.
                        var dragIndex = collection.IndexOf(target.DataContext);

                        var targetIndex = dragDropOperation.DropPosition == DropPosition.Before
                                              ? dragIndex
                                              : dragIndex + 1;
                        collection.Insert(targetIndex, spc);
                        list.SelectedIndex = targetIndex;
                    }
                }
            }
        }

        #endregion

    }
}

/*
 * Turns the watermark text box into a suggestion box. After a key that edits the text is released,
 * it asks AutoComplete subscribers for candidates for the current Text, stores them in
 * AutoCompleteItems, and opens the list when any exist. While the list is open, Return, the arrow
 * and page keys, the mouse wheel and a click on the list move through or accept a suggestion,
 * which then replaces Text. The template must supply PART_Popup and PART_ItemsPresenter, because
 * later code uses both without null checks.
 */
namespace zalnomex.CallIt.Frontend.Components
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// Represents a text box that can automatically complete input.
    /// </summary>
    public class AutoCompleteTextBox : WatermarkTextBox
    {
        private Popup popup;
        private ListBox itemsPresenter;
        private bool isBackspaceOrDelete;

        /// <summary>
        /// Raised synchronously by OnAutoComplete with the current text, so subscribers can supply
        /// the suggestions.
        /// </summary>
        public event  EventHandler<AutoCompleteEventArgs> AutoComplete;

        public AutoCompleteTextBox()
        {
        }


        #region // --- properties

        /// <summary>
        /// Defaults to true; when false, OnPreviewKeyUp never refreshes the suggestions.
        /// </summary>
        public static DependencyProperty IsAutoCompleteEnabledProperty = DependencyProperty.Register(
            "IsAutoCompleteEnabled", typeof (bool), typeof (AutoCompleteTextBox), new PropertyMetadata(true));

        public static readonly DependencyProperty IsAutoCompleteOpenProperty = DependencyProperty.Register(
           "IsAutoCompleteOpen", typeof(bool), typeof(AutoCompleteTextBox));

        public static readonly DependencyProperty AutoCompleteItemsProperty = DependencyProperty.Register(
            "AutoCompleteItems", typeof(IEnumerable<string>), typeof(AutoCompleteTextBox));

        public bool IsAutoCompleteEnabled
        {
            get { return (bool)GetValue(IsAutoCompleteEnabledProperty); }
            set { SetValue(IsAutoCompleteEnabledProperty, value); }
        }

        public bool IsAutoCompleteOpen
        {
            get { return (bool)GetValue(IsAutoCompleteOpenProperty); }
            set { SetValue(IsAutoCompleteOpenProperty, value); }
        }

        public IEnumerable<string> AutoCompleteItems
        {
            get { return (IEnumerable<string>)GetValue(AutoCompleteItemsProperty); }
            private set { SetValue(AutoCompleteItemsProperty, value); }
        }

        private int Count
        {
            // Enumerates AutoCompleteItems on each read; a null list counts as zero suggestions.
            get { return (AutoCompleteItems != null) ? AutoCompleteItems.Count() : 0; }
        }

        #endregion


        #region // --- overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            popup = GetTemplateChild("PART_Popup") as Popup;

            itemsPresenter = GetTemplateChild("PART_ItemsPresenter") as ListBox;
            // Hooked here because the list box only exists once the template is applied; if
            // PART_ItemsPresenter is absent, this line throws.
            itemsPresenter.PreviewMouseUp += FilterItemsPresenterOnPreviewMouseUp;
        }

        private void FilterItemsPresenterOnPreviewMouseUp(object sender, MouseButtonEventArgs args)
        {
            // Acts only when the element directly under the pointer is the list box itself;
            // marking the event handled stops further processing of the release.
            if (Mouse.DirectlyOver != itemsPresenter) return;

            SelectSuggestedItem();
            args.Handled = true;
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (IsAutoCompleteOpen)
            {
                // A negative Delta (scrolling down) moves 10 items forward, and scrolling up moves
                // 10 back. While the list is open, the base handler is skipped even when the move
                // is out of range.
                if (SelectNextOver(e.Delta < 0 ? 10 : -10))
                    e.Handled = true;

                return;
            }

            base.OnPreviewMouseWheel(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                isBackspaceOrDelete = true;
            }
            else
            {
                isBackspaceOrDelete = false;
            }

            // For the arrow and page keys, Handled is true only when the move fits, so at the list
            // edges the key falls through to the base handler.
            if (popup.IsOpen)
            {
                switch (e.Key)
                {
                    case Key.Return:
                        SelectSuggestedItem();
                        e.Handled = true;
                        break;
                    case Key.Escape:
                        popup.IsOpen = false;
                        e.Handled = true;
                        break;
                    case Key.Down:
                        e.Handled = SelectNextOver(1);
                        break;
                    case Key.Up:
                        e.Handled = SelectNextOver(-1);
                        break;
                    case Key.PageUp:
                        e.Handled = SelectNextOver(-10);
                        break;
                    case Key.PageDown:
                        e.Handled = SelectNextOver(10);
                        break;
                }
            }

            if (!e.Handled)
            {
                base.OnPreviewKeyDown(e);
            }
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            // Also refreshes whenever the text is empty, so clearing the box closes an open list;
            // arrow and page keys leave the list as it is.
            if ((IsTextKey(e.Key) || e.Key == Key.Delete || e.Key == Key.Back || String.IsNullOrEmpty(base.Text)) && IsAutoCompleteEnabled)
            {
                UpdateAutoCompletePopup();
            } 

            base.OnPreviewKeyUp(e);
        }

        #endregion

       
        private void SelectSuggestedItem()
        {
            IsAutoCompleteOpen = false;
            // A missing or non-string selection clears the text.
            Text = itemsPresenter.SelectedItem as String ?? String.Empty;
            MoveCaretToEnd();
        }

        /// <summary>
        /// Example: with the list open and Text "ab", two matches keep it open with the first item
        /// selected and scrolled into view, while empty text or zero matches close it. When the
        /// list is closed, empty text or no matches leave it closed.
        /// </summary>
        private void UpdateAutoCompletePopup()
        {
            if (IsAutoCompleteOpen)
            {
                if (String.IsNullOrEmpty(Text))
                {
                    IsAutoCompleteOpen = false;
                    return;
                }

                UpdateAutoCompleteItems();

                int count = Count;
                if(count == 0)
                {
                    IsAutoCompleteOpen = false;
                    return;
                }
                IsAutoCompleteOpen = true;
                
                itemsPresenter.SelectedIndex = 0;
                itemsPresenter.ScrollIntoView(itemsPresenter.SelectedItem);
            }
            else
            {
                if (String.IsNullOrEmpty(Text))
                {
                    return;
                }
                
                UpdateAutoCompleteItems();

                int count = Count;
                if(count == 0)
                {
                    return;
                }
                IsAutoCompleteOpen = true;
                itemsPresenter.SelectedIndex = 0;
                itemsPresenter.ScrollIntoView(itemsPresenter.SelectedItem);
            }


        }

        /// <summary>
        /// Relies on the order of the Key enumeration to treat digits, letters, numeric-keypad keys
        /// through Divide, and the OEM punctuation range as text keys.
        /// </summary>
        private bool IsTextKey(Key key)
        {
            return key == Key.Space
                || (key >= Key.D0 && key <= Key.D9)
                || (key >= Key.A && key <= Key.Z)
                || (key >= Key.NumPad0 && key <= Key.Divide)
                || (key >= Key.OemSemicolon && key <= Key.OemBackslash);
        }

        private bool SelectNextOver(int moveBy)
        {
            // There is no clamping: with SelectedIndex 5 and 8 items, a move of 10 gives 15, which
            // is out of range, so the selection stays at 5 and false is returned.
            if (itemsPresenter.SelectedIndex + moveBy >= 0 && itemsPresenter.SelectedIndex + moveBy < itemsPresenter.Items.Count)
            {
                itemsPresenter.SelectedIndex += moveBy;
                itemsPresenter.ScrollIntoView(itemsPresenter.SelectedItem);
                return true;
            }

            return false;
        }

        protected void UpdateAutoCompleteItems()
        {
            AutoCompleteItems = OnAutoComplete(Text);
        }

        /// <summary>
        /// Raises the <see cref="AutoComplete"/> event.
        /// </summary>
        /// <param name="searchText">The search text.</param>
        protected virtual IEnumerable<string> OnAutoComplete(string searchText)
        {
            // A new args object is built on each call; the items come from its GetItems even when
            // no handler is attached.
            AutoCompleteEventArgs autoCompleteEventArgs = new AutoCompleteEventArgs(searchText);
            if (AutoComplete != null)
                AutoComplete(this, autoCompleteEventArgs);

            return autoCompleteEventArgs.GetItems();
        }

    }
}

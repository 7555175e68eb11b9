using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace zalnomex.CallIt.Frontend.Components
{
	/// <summary>
	/// This class derives from WatermarkTextBox and extends it  
	/// with AutoComplete features.
	/// </summary>
	/// <seealso cref="zalnomex.CallIt.Frontend.Components.WatermarkTextBox" />
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
	public class AutoCompleteTextBox
		: WatermarkTextBox
	{
		#region Fields

		private Popup										_autoCompletePopup;
		private ListBox										_autoCompleteListBox;
		private bool										_isUpdatingText;

		#endregion

		#region Dependency Properties

		/// <summary>
		/// Registers the is auto complete enabled dependency property.
		/// </summary>
		// ReSharper disable once InconsistentNaming
		public static DependencyProperty					IsAutoCompleteEnabledProperty;

		/// <summary>
		/// Gets or sets the is auto complete open dependency property.
		/// </summary>
		public static readonly DependencyProperty			IsAutoCompleteOpenProperty;
		
		/// <summary>
		/// Gets or sets the items dependency property.
		/// </summary>
		public static readonly DependencyProperty			AutoCompleteItemsProperty;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the is auto complete enabled.
		/// </summary>
		public bool											IsAutoCompleteEnabled
		{
			// Defaults to true through the metadata registered in the static constructor; when
			// false, key-up never refreshes the suggestions.
			get { return (bool)GetValue(IsAutoCompleteEnabledProperty); }
			set { SetValue(IsAutoCompleteEnabledProperty, value); }
		}

		/// <summary>
		/// Gets or sets the is auto complete open.
		/// </summary>
		public bool											IsAutoCompleteOpen
		{
			// Defaults to false. This is the flag the control reads and writes to show or hide the
			// suggestions.
			get { return (bool)GetValue(IsAutoCompleteOpenProperty); }
			set { SetValue(IsAutoCompleteOpenProperty, value); }
		}

		/// <summary>
		/// Gets or sets the items.
		/// </summary>
		public IEnumerable<string>							AutoCompleteItems
		{
			// Only this control sets the items, through UpdateAutoCompleteItems, so callers supply
			// them by handling AutoComplete or overriding OnAutoComplete.
			get { return (IEnumerable<string>)GetValue(AutoCompleteItemsProperty); }
			private set { SetValue(AutoCompleteItemsProperty, value); }
		}

		/// <summary>
		/// Gets the count of the items in the AutoCompleteItems.
		/// </summary>
		private int											AutoCompleteItemsCount => AutoCompleteItems?.Count() ?? 0;

		#endregion 

		#region Constructors

		/// <summary>
		/// Initializes the <see cref="AutoCompleteTextBox"/> class.
		/// </summary>
		static AutoCompleteTextBox()
		{
			// Define a property for the IsAutoCompleteEnabled property. Makes it possible, to use this property in a 
			// binding operation.
			IsAutoCompleteEnabledProperty = DependencyProperty.Register(nameof(IsAutoCompleteEnabled), typeof(bool), typeof(AutoCompleteTextBox), new UIPropertyMetadata(true));
			
			// Define a property for the IsAutoCompleteOpen property. Makes it possible, to use this property in a 
			// binding operation.
			IsAutoCompleteOpenProperty = DependencyProperty.Register(nameof(IsAutoCompleteOpen), typeof(bool), typeof(AutoCompleteTextBox));
			
			// Define a property for the AutoCompleteItems property. Makes it possible, to use this property in a 
			// binding operation.
			AutoCompleteItemsProperty = DependencyProperty.Register(nameof(AutoCompleteItems), typeof(IEnumerable<string>), typeof(AutoCompleteTextBox));
		}

		#endregion

		#region AutoComplete Event

		/// <summary>
		/// Backing delegate for AutoComplete, kept in a field so OnAutoComplete can invoke it
		/// directly.
		/// </summary>
		private EventHandler<AutoCompleteEventArgs>			_autoCompleteHandler;
		/// <summary>
		/// Occurs when a new AutoCompleteItems lookup is requested. You may handle this event to customize the
		/// AutoCompleteItems.
		/// </summary>
		public event EventHandler<AutoCompleteEventArgs>	AutoComplete	{ add { _autoCompleteHandler += value; } remove	{ _autoCompleteHandler -= value; } }
		
		#endregion

		#region Methods

		/// <summary>
		/// When overridden in a derived class, is invoked 
		/// whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// If the application is in designer mode, return immediatelly.
			if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}

			// Both parts are looked up by name in the control template, so the template must
			// provide them with these exact names and types.
			this._autoCompletePopup	= GetTemplateChild("PART_AutoCompletePopup") as Popup;
			this._autoCompleteListBox = GetTemplateChild("PART_AutoCompleteListBox") as ListBox;
			
			this._autoCompleteListBox.PreviewMouseUp	+= FilterItemsPresenterOnPreviewMouseUp;
		}

		/// <summary>
		/// Mouse-up on the suggestion list accepts the selected item and stops the event from
		/// reaching the text box.
		/// </summary>
		private void FilterItemsPresenterOnPreviewMouseUp(object sender, MouseButtonEventArgs args)
		{
			// Commits only when the element under the pointer belongs to one of the list's items.
			DependencyObject source = args.OriginalSource as DependencyObject;
			if (source != null && _autoCompleteListBox.ContainerFromElement(source) is ListBoxItem)
			{
				CommitAutoCompleteSelection();
				args.Handled = true;
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Controls.Control.PreviewMouseWheel" /> routed event by performing any handling 
		/// that is necessary for a wheel button mouse event before the event is raised.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Input.MouseWheelEventArgs" /> data for the event.</param>
		protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
		{
			if (IsAutoCompleteOpen)
			{
				// Wheel down (negative delta) moves the selection one item down and wheel up moves
				// it one up. At either end nothing moves and the event is not marked handled.
				if (e.Delta < 0 ? IncrementAutoCompleteIndex(1) : IncrementAutoCompleteIndex(-1))
				{
					e.Handled = true;
					return;
				}
			}
			else
			{
				base.OnPreviewMouseWheel(e);
			}
		}

		/// <summary>
		/// Pres the preview.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Input.KeyEventArgs" /> instance containing the event data.</param>
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			if (e.Key == Key.Back || e.Key == Key.Delete)
			{
				_isUpdatingText = false;
			}
			else
			{
				_isUpdatingText = true;
			}
			
			// Navigation keys only take effect while the popup is open; otherwise every key goes
			// to the base text box.
			if (_autoCompletePopup.IsOpen)
			{
				switch (e.Key)
				{
					case Key.Up:

						// Marked handled only if the selection moved, so at the ends of the list
						// the key still reaches the text box.
						if (IncrementAutoCompleteIndex(-1))
						{
							e.Handled = true;
						}

						break;
					case Key.Down:

						if (IncrementAutoCompleteIndex(1))
						{
							e.Handled = true;
						}

						break;
					case Key.Escape:
						
						// Closes the popup control directly rather than through
						// IsAutoCompleteOpen.
						this._autoCompletePopup.IsOpen = false;
						e.Handled = true;
						break;

					case Key.Enter:

						// With no item selected, the commit writes an empty string, so Enter
						// clears the text.
						CommitAutoCompleteSelection();
						e.Handled = true;

						break;
				}
			}
			
			// Keys consumed by the popup are not forwarded, so Enter and arrows do not also act on
			// the text.
			if (!e.Handled)
			{
				base.OnPreviewKeyDown(e);
			}
		}

		/// <summary>
		/// Pres the key up.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Input.KeyEventArgs" /> instance containing the event data.</param>
		protected override void OnPreviewKeyUp(KeyEventArgs e)
		{
			// Is the pressed key valid ?
			if (IsValidKey(e.Key) || e.Key == Key.Back || e.Key == Key.Space || string.IsNullOrEmpty(Text))
			{
				// Refreshes only after letters, digits, Backspace or Space, or once the text is
				// empty. Delete and punctuation leave the list as it is while text remains.
				if (IsAutoCompleteEnabled)
				{
					UpdateAutoCompleteText();
				}
			}

			base.OnPreviewKeyUp(e);
		}

		/// <summary>
		/// Closes the suggestions first, then replaces the text with the selected item and moves
		/// the caret.
		/// </summary>
		private void CommitAutoCompleteSelection()
		{
			IsAutoCompleteOpen = false;
			Text = this._autoCompleteListBox.SelectedItem as string ?? string.Empty;
			MoveCaretEndPosition();
		}
		
		private void UpdateAutoCompleteText()
		{
			// Open popup: empty text or an empty result closes it. Closed popup: it opens only for
			// non-empty text with at least one item.
			if (IsAutoCompleteOpen)
			{
				// Is the text empty ?
				if (string.IsNullOrEmpty(Text))
				{
					// Yes, close the popup.
					IsAutoCompleteOpen = false;
					return;
				}

				// Update the available auto complete items
				UpdateAutoCompleteItems();

				// Valid item count?
				int count = AutoCompleteItemsCount;
				if (count == 0)
				{
					// No, close the popup.
					IsAutoCompleteOpen = false;
					return;
				}

				// Yes, keep the popup open and set the currentSelectedIndex back to -1 because the content has changed.
				IsAutoCompleteOpen = true;
				// Resetting to -1 means the first Down selects index 0. Example: -1 + 1 = 0.
				this._autoCompleteListBox.SelectedIndex = -1;
				this._autoCompleteListBox.ScrollIntoView(this._autoCompleteListBox.SelectedItem);
			}
			else
			{
				// Is the text empty ?
				if (string.IsNullOrEmpty(Text))
				{
					return;
				}

				// Update the available auto complete items
				UpdateAutoCompleteItems();

				// Valid item count?
				int count = AutoCompleteItemsCount;
				if (count > 0)
				{
					// Yes, open the popup and set the currentSelectedIndex back to -1 because the content has changed.
					IsAutoCompleteOpen = true;
					this._autoCompleteListBox.SelectedIndex = -1;
					this._autoCompleteListBox.ScrollIntoView(this._autoCompleteListBox.SelectedItem);
				}
			}
		}

		/// <summary>
		/// Accepts letters A to Z and digits from both the main row and the numeric pad. Modifiers,
		/// punctuation and navigation keys return false.
		/// </summary>
		private bool IsValidKey(Key key)
		{
			switch (key)
			{
				case Key.D0:
				case Key.D1:
				case Key.D2:
				case Key.D3:
				case Key.D4:
				case Key.D5:
				case Key.D6:
				case Key.D7:
				case Key.D8:
				case Key.D9:
				case Key.NumPad0:
				case Key.NumPad1:
				case Key.NumPad2:
				case Key.NumPad3:
				case Key.NumPad4:
				case Key.NumPad5:
				case Key.NumPad6:
				case Key.NumPad7:
				case Key.NumPad8:
				case Key.NumPad9:
				case Key.A:
				case Key.B:
				case Key.C:
				case Key.D:
				case Key.E:
				case Key.F:
				case Key.G:
				case Key.H:
				case Key.I:
				case Key.J:
				case Key.K:
				case Key.L:
				case Key.M:
				case Key.N:
				case Key.O:
				case Key.P:
				case Key.Q:
				case Key.R:
				case Key.S:
				case Key.T:
				case Key.U:
				case Key.V:
				case Key.W:
				case Key.X:
				case Key.Y:
				case Key.Z:
				{
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Moves the selection by the given step only if the target stays within 0 to Count-1;
		/// returns whether it moved. Example with 3 items: from -1, +1 gives 0. From 2, +1 gives 3,
		/// which is rejected. From 0, -1 gives -1, which is rejected, so the selection cannot be
		/// cleared again this way.
		/// </summary>
		private bool IncrementAutoCompleteIndex(int index)
		{
			if (this._autoCompleteListBox.SelectedIndex + index >= 0 && 
				this._autoCompleteListBox.SelectedIndex + index < this._autoCompleteListBox.Items.Count)
			{
				this._autoCompleteListBox.SelectedIndex += index;
				this._autoCompleteListBox.ScrollIntoView(this._autoCompleteListBox.SelectedItem);
				
				return true;
			}
			
			return false;
		}

		// ReSharper disable once VirtualMemberNeverOverriden.Global
		/// <summary>
		/// Invokes the AutoComplete function to create the 
		/// AutoCompleteItems. Override this function to customize the AutoComplete.
		/// </summary>
		/// <param name="searchText">The search text.</param>
		/// <returns>The auto complete items, based on the user input.</returns>
		protected virtual IEnumerable<string>				OnAutoComplete(string searchText)
		{
			// Create a new EventArgs instance.
			AutoCompleteEventArgs args		= new AutoCompleteEventArgs(searchText);
			// Get the event handler.
			EventHandler<AutoCompleteEventArgs> handler = this._autoCompleteHandler;

			// Is invokation neccessary ?
			if (handler != null)
			{
				// Yes, call the event handler.
				handler(this, args);
			}

			// Return the auto complete items.
			return args.AutoCompleteItems;
		}

		private void MoveCaretEndPosition()
		{
			CaretIndex = Text.Length;
		}

		/// <summary>
		/// Updates the auto complete items.
		/// </summary>
		protected void UpdateAutoCompleteItems()
		{
			// Replaces the whole item sequence; AutoCompleteItemsCount re-enumerates it with
			// Count() on each read, and null counts as 0.
			AutoCompleteItems = OnAutoComplete(Text);
		}

		#endregion
	}
}

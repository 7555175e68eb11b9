/*
 * Debounces typing in a watermark text box: edits to Text start a timer, and when it ticks the
 * current Text is copied into the bindable SearchText. A change to SearchText, whether from that
 * tick, the clear button or a binding, is written back into Text and then raises
 * SearchTextChanged. A suppress flag keeps that write-back from starting the timer again. The
 * template's clear button is shown only while Text holds non-whitespace characters, and this is
 * rechecked on focus and text changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components {
  public class SearchTextBox : ZalnomexWatermarkTextBox {
    /// <summary>
    /// Defaults to 300 ms; each change copies the new value into the timer interval.
    /// </summary>
    public static DependencyProperty SearchDelayProperty;

    public static DependencyProperty SearchTextProperty;

    readonly DispatcherTimer delayTimer;

    ZalnomexButton searchReset;

    /// <summary>
    /// True only while raiseSearchTextChanged writes SearchText into Text, so that OnTextChanged
    /// skips starting the timer.
    /// </summary>
    bool suppressTextUpdatedEvent;

    public TimeSpan SearchDelay {
      get { return (TimeSpan) GetValue(SearchDelayProperty); }
      set { SetValue(SearchDelayProperty, value); }
    }

    public string SearchText {
      get { return (string) GetValue(SearchTextProperty); }
      set { SetValue(SearchTextProperty, value); }
    }

    #region Events

    public event EventHandler SearchTextChanged;

    #endregion

    static SearchTextBox() {
      SearchDelayProperty = DependencyProperty.Register("SearchDelay", typeof (TimeSpan), typeof (SearchTextBox),
        new UIPropertyMetadata(TimeSpan.FromMilliseconds(300.0), OnSearchDelayPropertyChanged));

      // Two-way by default, pushing each committed value to the bound source at once; defaults to
      // null.
      SearchTextProperty = DependencyProperty.Register("SearchText", typeof (string), typeof (SearchTextBox),
        new FrameworkPropertyMetadata(
          null,
          OnSearchTextPropertyChanged) {
          BindsTwoWayByDefault = true,
          DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
    }

    public SearchTextBox() {
      DefaultStyleKey = typeof (SearchTextBox);

      delayTimer = new DispatcherTimer();
      // Takes the registered default here; later SearchDelay changes reach the timer through the
      // change callback.
      delayTimer.Interval = SearchDelay;
      delayTimer.Tick += DelayTimerOnTick;
    }

    static void OnSearchDelayPropertyChanged(DependencyObject dependencyObject,
      DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
      var searchTextBox = dependencyObject as SearchTextBox;
      if (searchTextBox == null) {
        return;
      }

      searchTextBox.searchDelayPropertyChanged();
    }

    static void OnSearchTextPropertyChanged(DependencyObject dependencyObject,
      DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
      var searchTextBox = dependencyObject as SearchTextBox;
      if (searchTextBox == null) {
        return;
      }

      searchTextBox.raiseSearchTextChanged();
    }

    public override void OnApplyTemplate() {
      base.OnApplyTemplate();
      if (DesignerProperties.GetIsInDesignMode(this)) {
        return;
      }

      searchReset = GetTemplateChild("PART_Clear") as ZalnomexButton;
      if (searchReset != null) {
        searchReset.Click += CancelSearchButtonOnClick;
      }
      // Runs after the clear button is found so its visibility reflects current text, then pushes
      // SearchText into Text and reapplies the delay.
      updateClearButtonVisibilty();
      raiseSearchTextChanged();
      searchDelayPropertyChanged();
    }

    void CancelSearchButtonOnClick(object sender, RoutedEventArgs routedEventArgs) {
      // Clearing SearchText empties Text through the change callback and raises SearchTextChanged,
      // provided SearchText was not already null.
      SearchText = null;
    }

    void DelayTimerOnTick(object sender, EventArgs eventArgs) {
      // Stopping first makes each started interval commit Text once.
      delayTimer.Stop();
      SearchText = Text;
    }

    void searchDelayPropertyChanged() {
      delayTimer.Interval = SearchDelay;
    }

    void raiseSearchTextChanged() {
      suppressTextUpdatedEvent = true;
      Text = SearchText;
      suppressTextUpdatedEvent = false;
      var eventHandler = SearchTextChanged;
      if (eventHandler != null) {
        eventHandler(this, EventArgs.Empty);
      }
    }

    void updateClearButtonVisibilty() {
      if (DesignerProperties.GetIsInDesignMode(this)) {
        return;
      }
      if (searchReset == null) {
        return;
      }

      // Whitespace-only text counts as empty; Hidden keeps the button's layout space.
      var hasText = !string.IsNullOrWhiteSpace(Text);
      if (hasText) {
        searchReset.Visibility = Visibility.Visible;
      }
      else {
        searchReset.Visibility = Visibility.Hidden;
      }
    }

    protected override void OnGotFocus(RoutedEventArgs e) {
      base.OnGotFocus(e);
      updateClearButtonVisibilty();
    }

    protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e) {
      base.OnGotKeyboardFocus(e);
      updateClearButtonVisibilty();
    }

    protected override void OnLostFocus(RoutedEventArgs e) {
      base.OnLostFocus(e);
      updateClearButtonVisibilty();
    }

    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e) {
      base.OnLostKeyboardFocus(e);
      updateClearButtonVisibilty();
    }

    protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e) {
      base.OnTextChanged(e);
      updateClearButtonVisibilty();
      // Visibility is updated even for write-backs from SearchText; only edits not made by
      // raiseSearchTextChanged start the delay.
      if (suppressTextUpdatedEvent) {
        return;
      }

      delayTimer.Start();
    }
  }
}

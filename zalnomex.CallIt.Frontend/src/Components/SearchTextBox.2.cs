#region

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Telerik.Windows.Controls;

#endregion

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    ///     Textbox used for search
    /// </summary>
    public class SearchTextBox : ZalnomexWatermarkTextBox
    {
        /// <summary>
        ///     The search delay property
        /// </summary>
        public static DependencyProperty SearchDelayProperty = DependencyProperty.Register("SearchDelay", typeof (TimeSpan),
            typeof (SearchTextBox), new PropertyMetadata(TimeSpan.FromMilliseconds(200D), OnSearchDelayPropertyChanged));

        /// <summary>
        ///     The search text property
        /// </summary>
        public static DependencyProperty SearchTextProperty = DependencyProperty.Register("SearchText", typeof (string),
            typeof (SearchTextBox), new FrameworkPropertyMetadata(null, OnSearchTextPropertyChanged)
                                    {
                                        AffectsMeasure = true,
                                        DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                    });

        /// <summary>
        /// One-shot debounce timer. Each keystroke calls Start again, which restarts the interval,
        /// so SearchText is committed only after typing pauses for SearchDelay.
        /// </summary>
        private readonly DispatcherTimer m_delayTimer;

        private ZalnomexButton m_cancelSearchButton;

        /// <summary>
        /// Set while RaiseSearchTextChanged copies SearchText into Text. OnTextChanged then skips
        /// the timer, so the programmatic write does not start another delayed commit.
        /// </summary>
        private bool m_isSettingSearchTextProperty;

        /// <summary>
        ///     Constructor
        /// </summary>
        public SearchTextBox()
        {
            DefaultStyleKey = typeof (SearchTextBox);

            m_delayTimer = new DispatcherTimer();
            // The change callback does not run for the default value, so the default 200 ms
            // interval is copied here.
            m_delayTimer.Interval = SearchDelay;

            m_delayTimer.Tick += DelayTimerOnTick;
        }

        /// <summary>
        ///     Gets or sets amount of time to wait before firing the SearchTextChanged event
        /// </summary>
        /// <value>The search delay.</value>
        public TimeSpan SearchDelay
        {
            get { return (TimeSpan) GetValue(SearchDelayProperty); }
            set { SetValue(SearchDelayProperty, value); }
        }

        /// <summary>
        ///     Gets the current search text.
        /// </summary>
        /// <value>The search text.</value>
        /// <remarks>
        ///     This is different from the <see cref="SearchTextBox.Text" /> property because
        ///     the search must be delayed until the <see cref="SearchDelay" /> value.
        /// </remarks>
        public string SearchText
        {
            get { return (string) GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        /// <summary>
        ///     Occurs when SearchTextChanged
        /// </summary>
        public event EventHandler SearchTextChanged;

        /// <summary>
        /// A new delay applies from the next Start, since Interval is only read when the timer is
        /// restarted.
        /// </summary>
        private static void OnSearchDelayPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var searchTextBox = dependencyObject as SearchTextBox;
            if (searchTextBox == null)
            {
                return;
            }

            searchTextBox.UpdateDelayTimer();
        }

        /// <summary>
        /// Runs only when SearchText actually changes, whether from the timer, the cancel button or
        /// a binding. Writing the same value again raises nothing.
        /// </summary>
        private static void OnSearchTextPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var searchTextBox = dependencyObject as SearchTextBox;
            if (searchTextBox == null)
            {
                return;
            }

            searchTextBox.RaiseSearchTextChanged();
        }

        /// <summary>
        ///     Applies the template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // In the designer no template parts are wired and no search events are raised.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // The template part is optional. Without it, the cancel button wiring and its
            // visibility updates are skipped.
            m_cancelSearchButton = GetTemplateChild("PART_CancelSearchButton") as ZalnomexButton;
            if (m_cancelSearchButton != null)
            {
                m_cancelSearchButton.Click += CancelSearchButtonOnClick;
            }

            UpdateCancelSearchButtonVisibility();
            // Pushes the initial SearchText into Text and raises SearchTextChanged once. This
            // happens even if the value never changed, so subscribers filter as soon as the
            // template is applied.
            RaiseSearchTextChanged();
            UpdateDelayTimer();
        }

        private void CancelSearchButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // The clear applies at once without waiting for SearchDelay, because the change
            // callback copies it into Text and raises the event directly.
            SearchText = null;
        }

        private void DelayTimerOnTick(object sender, EventArgs eventArgs)
        {
            // Stopping makes each typing pause produce a single commit.
            m_delayTimer.Stop();

            // If Text matches the last committed SearchText, no change callback runs and no event
            // is raised.
            SearchText = Text;
        }

        private void UpdateDelayTimer()
        {
            m_delayTimer.Interval = SearchDelay;
        }

        private void RaiseSearchTextChanged()
        {
            // Text must be written under the flag, otherwise OnTextChanged would restart the timer
            // for a value that is already committed.
            m_isSettingSearchTextProperty = true;
            Text = SearchText;
            m_isSettingSearchTextProperty = false;

            EventHandler eventHandler = SearchTextChanged;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        private void UpdateCancelSearchButtonVisibility()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (m_cancelSearchButton == null)
            {
                return;
            }

            // Whitespace-only text counts as empty, so the cancel button stays collapsed.
            var isEmpty = string.IsNullOrWhiteSpace(Text);

            if (isEmpty)
            {
                m_cancelSearchButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_cancelSearchButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        ///     Raises the <see cref="E:System.Windows.UIElement.GotFocus" /> routed event by using the event data that is
        ///     provided.
        /// </summary>
        /// <param name="e">
        ///     A <see cref="T:System.Windows.RoutedEventArgs" /> that contains event data. This event data must
        ///     contain the identifier for the <see cref="E:System.Windows.UIElement.GotFocus" /> event.
        /// </param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            UpdateCancelSearchButtonVisibility();
        }

        /// <summary>
        ///     Raises the <see cref="E:System.Windows.UIElement.GotKeyboardFocus" /> routed event by using the event data that is
        ///     provided.
        /// </summary>
        /// <param name="e">
        ///     A <see cref="T:System.Windows.Input.KeyboardFocusChangedEventArgs" /> that contains event data. This
        ///     event data must contain the identifier for the
        ///     <see cref="E:System.Windows.UIElement.GotKeyboardFocus" /> event.
        /// </param>
        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            UpdateCancelSearchButtonVisibility();
        }

        /// <summary>
        ///     Raises the <see cref="E:System.Windows.UIElement.LostFocus" /> routed event by using the event data that is
        ///     provided.
        /// </summary>
        /// <param name="e">
        ///     A <see cref="T:System.Windows.RoutedEventArgs" /> that contains event data. This event data must
        ///     contain the identifier for the <see cref="E:System.Windows.UIElement.LostFocus" /> event.
        /// </param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            UpdateCancelSearchButtonVisibility();
        }

        /// <summary>
        ///     Raises the <see cref="E:System.Windows.UIElement.LostKeyboardFocus" /> routed event by using the event data that is
        ///     provided.
        /// </summary>
        /// <param name="e">
        ///     A <see cref="T:System.Windows.Input.KeyboardFocusChangedEventArgs" /> that contains event data. This
        ///     event data must contain the identifier for the
        ///     <see cref="E:System.Windows.UIElement.LostKeyboardFocus" /> event.
        /// </param>
        protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            UpdateCancelSearchButtonVisibility();
        }

        /// <summary>
        ///     Raises the <see cref="E:System.Windows.Controls.Primitives.TextBoxBase.TextChanged" /> routed event by using the
        ///     event data that is provided.
        /// </summary>
        /// <param name="e">
        ///     A <see cref="T:System.Windows.Controls.TextChangedEventArgs" /> that contains event data. This event
        ///     data must contain the identifier for the
        ///     <see cref="E:System.Windows.Controls.Primitives.TextBoxBase.TextChanged" /> event.
        /// </param>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            UpdateCancelSearchButtonVisibility();

            // Visibility is still updated for programmatic writes; only the delay timer is
            // skipped.
            if (m_isSettingSearchTextProperty)
            {
                return;
            }

            // Start the delay timer only when the user has updated the Text property
            m_delayTimer.Start();
        }
    }
}

/*
 * Shows one Notice inside a templated control, with show and hide animations around it.
 * OnApplyTemplate looks up the named template parts and hooks the close button and the hide
 * storyboard. It then fills the title and content from the current Notice and starts the show
 * storyboard. Later changes to Notice go through the dependency property callback to
 * OnNoticeChanged, which moves the CloseRequested subscription from the old notice to the new one.
 * A close-button click and a CloseRequested from the notice both lead to CloseNotice, and Closed
 * is raised only when the hide storyboard completes.
 */
namespace zalnomex.CallIt.Frontend.Components.Notices
{
    using Telerik.Windows.Controls;
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using zalnomex.CallIt.Frontend.Components.Notices;

    public class NoticePanelItem : Control
    {
        #region Fields

        /// <summary>
        /// Changes to this property are routed by the static OnNoticePropertyChanged callback to
        /// the instance's OnNoticeChanged.
        /// </summary>
        public static DependencyProperty NoticeProperty = DependencyProperty.Register("Notice", typeof(Notice), typeof(NoticePanelItem), new PropertyMetadata(OnNoticePropertyChanged));
        private ZalnomexButton _closeButton;
        private ContentControl _contentControl;
        private Storyboard _hideStoryboard;
        private Panel _panel;
        private Storyboard _showStoryboard;
        private TextBlock _titleTextBlock;

        #endregion

        public Notice Notice { get { return (Notice)GetValue(NoticeProperty); } set { SetValue(NoticeProperty, value); } }

        #region Constructors

        public NoticePanelItem()
        {
            DefaultStyleKey = typeof(NoticePanelItem);
        }

        #endregion

        #region Events

        private EventHandler _closed;
        /// <summary>
        /// Each accessor reads the current delegate and adds or removes the handler. If another
        /// thread swapped the field between the read and the CompareExchange, it retries, so
        /// concurrent subscriptions are not lost.
        /// </summary>
        public event EventHandler Closed { add { EventHandler closed; EventHandler original; do { closed = this._closed; original = closed + value; } while  (closed != Interlocked.CompareExchange(ref _closed, original, closed)); } remove { EventHandler closed; EventHandler original; do { closed = this._closed; original = closed - value; } while  (closed != Interlocked.CompareExchange(ref _closed, original, closed)); } }

        #endregion
        #region Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A part that is missing or of another type comes back null, and the code below skips
            // whatever needs that part.
            _panel = GetTemplateChild("Panel") as Panel;
            _titleTextBlock = GetTemplateChild("Title") as TextBlock;
            _contentControl = GetTemplateChild("ContentControl") as ContentControl;
            _closeButton = GetTemplateChild("CloseButton") as ZalnomexButton;

            if (_closeButton != null)
            {
                _closeButton.Click += CloseButtonOnClick;
            }

            if (_panel != null)
            {
                _showStoryboard = _panel.Resources["ShowAnimation"] as Storyboard;
                _hideStoryboard = _panel.Resources["HideAnimation"] as Storyboard;

                if (_hideStoryboard != null)
                {
                    _hideStoryboard.Completed += HideAnimationOnCompleted;
                }
            }

            // If Notice was set before the template existed, OnNoticeChanged returned early
            // because the text block or content control was null. This replays it with no old
            // value, so the content is in place before the show animation runs.
            OnNoticeChanged(null, Notice);

            if (_showStoryboard != null)
            {
                _showStoryboard.Begin(_panel);
            }
        }

        private void CloseNotice()
        {
            // Without a hide storyboard nothing happens, so Closed is never raised. Disabling the
            // button keeps a second click from restarting the animation while it runs.
            if (_hideStoryboard != null)
            {
                if (_closeButton != null)
                {
                    _closeButton.IsEnabled = false;
                }
                _hideStoryboard.Begin(_panel);
            }
        }

        private void CloseButtonOnClick(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            CloseNotice();
        }

        private void HideAnimationOnCompleted(object sender, EventArgs eventArgs)
        {
            OnClosed();
        }

        private void NoticeOnCloseRequested(object sender, EventArgs eventArgs)
        {
            CloseNotice();
        }

        private void OnNoticeChanged(Notice oldValue, Notice newValue)
        {
            if (_titleTextBlock == null || _contentControl == null)
            {
                return;
            }

            // Unsubscribing the previous notice stops its CloseRequested from closing this item
            // after it was replaced. A null new value leaves the title and content as they were.
            if (oldValue != null)
            {
                oldValue.CloseRequested -= NoticeOnCloseRequested;
            }

            if (newValue != null)
            {
                _titleTextBlock.Text = newValue.Title;

                // Strings and LocString messages are wrapped in a TextBlock with text wrapping;
                // any other content is shown as given.
                if (newValue.Content is string)
                {
                    _contentControl.Content = new TextBlock
                    {
                        Text = (string)newValue.Content,
                        TextWrapping = TextWrapping.Wrap
                    };
                }

                else if (newValue.Content is zalnomex.CallIt.Shared.Localization.LocString)
                {
                    var textBlock = new TextBlock();
                    textBlock.Text = ((zalnomex.CallIt.Shared.Localization.LocString)newValue.Content).Message;
                    textBlock.TextWrapping = TextWrapping.Wrap; 

                    _contentControl.Content = textBlock;
                }
                else
                {
                    _contentControl.Content = newValue.Content;
                }

                newValue.CloseRequested += NoticeOnCloseRequested;

                if (_closeButton != null)
                {
                    _closeButton.Visibility = newValue.IsCloseable ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        private static void OnNoticePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var noticePanelItem = dependencyObject as NoticePanelItem;
            if (noticePanelItem == null)
            {
                return;
            }

            noticePanelItem.OnNoticeChanged(dependencyPropertyChangedEventArgs.OldValue as Notice, dependencyPropertyChangedEventArgs.NewValue as Notice);
        }

        /// <summary>
        /// Called only from the hide storyboard's Completed handler, so listeners hear about the
        /// close after the animation ends.
        /// </summary>
        protected virtual void OnClosed()
        {
            if (_closed != null)
            {
                _closed(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}

using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components.Notices
{
    public class NoticePanelItem : Control
    {
        /// <summary>
        /// A Notice change rewires its CloseRequested subscription and refreshes title and content,
        /// but only once the template parts exist.
        /// </summary>
        public static DependencyProperty NoticeProperty = DependencyProperty.Register("Notice", typeof(Notice), typeof(NoticePanelItem), new PropertyMetadata(null, OnNoticePropertyChanged));

        private ZalnomexButton _closeButton;
        private ContentControl _content;
        private Storyboard _hideAnimation;
        private Panel _rootPanel;
        private Storyboard _showAnimation;
        private TextBlock _title;
        private EventHandler _closedEventHandler;

        public NoticePanelItem()
        {
            DefaultStyleKey = typeof (NoticePanelItem);
        }

        public Notice Notice
        {
            get
            {
                return (Notice)GetValue(NoticeProperty);
            }
            set
            {
                SetValue(NoticeProperty, value);
            }
        }

        public event EventHandler Closed
        {
            add
            {

                // Retries until no other thread replaced the delegate between the read and
                // CompareExchange, so concurrent adds are never lost.
                var oldHandler = _closedEventHandler;
                EventHandler currentHandler;
                do
                {
                    currentHandler = oldHandler;
                    var newHandler = (EventHandler) Delegate.Combine(currentHandler, value);
                    oldHandler = Interlocked.CompareExchange(ref _closedEventHandler, newHandler,
                                                             currentHandler);
                } while ((object) oldHandler != currentHandler);
            }
            remove
            {
                // Same retry loop as add, so a concurrent add or remove is never overwritten.
                var oldHandler = _closedEventHandler;
                EventHandler currentHandler;
                do
                {
                    currentHandler = oldHandler;
                    var newHandler = (EventHandler) Delegate.Remove(currentHandler, value);
                    oldHandler = Interlocked.CompareExchange(ref _closedEventHandler, newHandler,
                                                             currentHandler);
                } while ((object) oldHandler != currentHandler);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _rootPanel = GetTemplateChild("rootPanel") as Panel;
            _title = GetTemplateChild("title") as TextBlock;
            _content = GetTemplateChild("content") as ContentControl;
            _closeButton = GetTemplateChild("closeButton") as ZalnomexButton;

            if (_closeButton != null)
            {
                _closeButton.Click += CloseButtonOnClick;
            }

            if (_rootPanel != null)
            {
                _showAnimation = _rootPanel.Resources["showAnimation"] as Storyboard;
                _hideAnimation = _rootPanel.Resources["hideAnimation"] as Storyboard;
                if (_hideAnimation != null)
                {
                    _hideAnimation.Completed += HideAnimationOnCompleted;
                }
            }

            // A Notice set before the template was applied was skipped because _title or _content
            // was null, so apply it now. Null as the old value means nothing is unsubscribed.
            OnNoticePropertyChanged(null, Notice);

            if (_showAnimation != null)
            {
                // The show animation runs each time a template is applied.
                _showAnimation.Begin(_rootPanel);
            }
        }

        private void CloseAnimated()
        {
            if (_hideAnimation != null)
            {
                if (_closeButton != null)
                {
                    _closeButton.IsEnabled = false;
                }
                _hideAnimation.Begin(_rootPanel);
            }
        }

        private void CloseButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            CloseAnimated();
        }

        /// <summary>
        /// Closed is raised only after the hide animation finishes, so the item leaves the panel
        /// after animating out. Without a hideAnimation resource, CloseAnimated does nothing and
        /// Closed never fires.
        /// </summary>
        private void HideAnimationOnCompleted(object sender, EventArgs eventArgs)
        {
            OnClosed();
        }

        private void NoticeOnCloseRequested(object sender, EventArgs eventArgs)
        {
            CloseAnimated();
        }

        private void OnNoticePropertyChanged(Notice oldValue, Notice newValue)
        {
            // Until both parts exist, nothing changes, including the CloseRequested subscription.
            if ((_title == null) || (_content == null))
            {
                return;
            }

            if (oldValue != null)
            {
                // Detach from the previous notice so its Close no longer animates this item.
                oldValue.CloseRequested -= NoticeOnCloseRequested;
            }

            if (newValue != null)
            {
                _title.Text = newValue.Title;
                // Strings and LocString values are wrapped in a wrapping TextBlock, with LocString
                // shown through ToString. Any other content goes to the ContentControl as is.
                if (newValue.Content is string)
                {
                    _content.Content = new TextBlock {Text = (string) newValue.Content, TextWrapping = TextWrapping.Wrap};
                }
                else if (newValue.Content is CallIt.Shared.Localization.LocString)
                {
                    _content.Content = new TextBlock { Text = ((CallIt.Shared.Localization.LocString)newValue.Content).ToString(), TextWrapping = TextWrapping.Wrap };
                }
                else
                {
                    _content.Content = newValue.Content;
                }
                newValue.CloseRequested += NoticeOnCloseRequested;

                if (_closeButton != null)
                {
                    _closeButton.Visibility = (Notice.AllowUserClose ? Visibility.Visible : Visibility.Collapsed);
                }
            }
        }

        private static void OnNoticePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var item = dependencyObject as NoticePanelItem;
            if (item == null)
            {
                return;
            }

            item.OnNoticePropertyChanged(dependencyPropertyChangedEventArgs.OldValue as Notice, dependencyPropertyChangedEventArgs.NewValue as Notice);
        }

        protected virtual void OnClosed()
        {
            // The field is read once, so a concurrent remove cannot clear it between the null
            // check and the call.
            var handler = _closedEventHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}

/*
 * NLog target that keeps the most recent rendered log lines in memory so they can be read back
 * through static methods, which return 0 or an empty string until the one permitted instance
 * exists.
 */
using NLog;
using NLog.Targets;
using System;
using System.Collections.Generic;

namespace zalnomex.CallIt.Frontend.Tools
{
    [Target("Cache")]
    public class CacheLogTarget : TargetWithLayout
    {
        private static CacheLogTarget _target;
        private int _maximumMessagesToCache;
        private readonly List<string> _cachedMessages = new List<string>();

        public CacheLogTarget()
        {
            if (_target != null) throw new InvalidOperationException("Only one cache log target may be created.");

            _target = this;
        }

        public int MaxmimumMessagesToCache
        {
            get { return _maximumMessagesToCache; }
            set { _maximumMessagesToCache = value; }
        }

        public static int GetMaxmimumMessagesToCache()
        {
            if (_target == null) return 0;

            return _target.MaxmimumMessagesToCache;
        }

        public static string GetCachedLogMessages()
        {
            if (_target == null) return "";

            return string.Join(Environment.NewLine, _target._cachedMessages.ToArray());
        }

        protected override void Write(LogEventInfo logEvent)
        {
            var renderedLogEvent = this.Layout.Render(logEvent);

            _cachedMessages.Add(renderedLogEvent);

            // At most one entry is dropped per write: with a maximum of 3, the fourth message
            // evicts the first; with the default maximum of 0, each message is removed as soon as
            // it is added.
            if (_cachedMessages.Count > this.MaxmimumMessagesToCache)
            {
                _cachedMessages.RemoveAt(0);
            }
        }
    }
}

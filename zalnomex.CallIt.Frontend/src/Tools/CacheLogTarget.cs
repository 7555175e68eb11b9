/*
 * Provides an NLog target registered under the name "Cache" that keeps the most recent rendered
 * log messages in memory. The constructor stores the single allowed instance in a static field,
 * and the static getters read it so that exception reports can include recent log lines.
 */
using System;
using System.Collections.Generic;
using NLog;
using NLog.Targets;

namespace zalnomex.CallIt.Frontend.Tools
{
    [Target("Cache")]
    public class CacheLogTarget : TargetWithLayout
    {
        private static CacheLogTarget s_cacheLogTarget;
        private readonly List<string> m_cachedItems = new List<string>();
        private int maxmimumMessagesToCache;

        /// <summary>
        /// A second construction throws, so only one target of this type may exist per process.
        /// </summary>
        public CacheLogTarget()
        {
            if (s_cacheLogTarget != null)
            {
                throw new InvalidOperationException("Singleton violated. Only one instance of CacheLogTarget is allowed.");
            }

            s_cacheLogTarget = this;
        }

        /// <summary>
        /// Defaults to 0, and with 0 each write is removed straight after being added, leaving the
        /// cache empty; the fallback of 20 in the static getter applies only when no instance
        /// exists.
        /// </summary>
        public int MaxmimumMessagesToCache
        {
            get { return maxmimumMessagesToCache; }
            set { maxmimumMessagesToCache = value; }
        }

        public static int GetMaxmimumMessagesToCache()
        {
            if (s_cacheLogTarget == null)
            {
                return 20;
            }

            return s_cacheLogTarget.MaxmimumMessagesToCache;
        }

        public static string GetCachedLogMessages()
        {
            if (s_cacheLogTarget == null)
            {
                return "No target initialized.";
            }

            // Locks the same list as Write, so the joined text is never built while a message is
            // being added or dropped.
            lock (s_cacheLogTarget.m_cachedItems)
            {
                return string.Join(Environment.NewLine, s_cacheLogTarget.m_cachedItems.ToArray());
            }
        }


        /// <summary>
        /// Keeps a sliding window; with a maximum of 3, writing A, B, C, D leaves B, C, D.
        /// </summary>
        protected override void Write(LogEventInfo logEvent)
        {
            string format = Layout.Render(logEvent);

            lock (m_cachedItems)
            {
                m_cachedItems.Add(format);
                if (m_cachedItems.Count > MaxmimumMessagesToCache)
                {
                    m_cachedItems.RemoveAt(0);
                }
            }
        }
    }
}

// The client's message hub.
namespace zalnomex.CallIt.Shared
{
    using System.Collections.Generic;

    /// <summary>The objects that subscribed to the client's messages.</summary>
    public interface IEventAggregator
    {
        void Subscribe(object subscriber);
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly List<object> _subscribers = new List<object>();

        public void Subscribe(object subscriber)
        {
            lock (_subscribers)
            {
                if (!_subscribers.Contains(subscriber))
                {
                    _subscribers.Add(subscriber);
                }
            }
        }
    }
}

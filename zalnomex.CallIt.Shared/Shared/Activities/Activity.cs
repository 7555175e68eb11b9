// Running background activities (what the activities panel shows): start, complete, dispose.
namespace zalnomex.CallIt.Shared.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class Activity : IDisposable
    {
        private static readonly List<Activity> Running = new List<Activity>();

        /// <summary>Raised after an activity was started or ended.</summary>
        public static event EventHandler ActivitiesChanged;

        public Activity(string name, string description)
        {
            Name = name;
            Description = description;
            Start();
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public static ReadOnlyCollection<Activity> Activities
        {
            get { lock (Running) return Running.ToList().AsReadOnly(); }
        }

        public void Start()
        {
            lock (Running)
            {
                if (Running.Contains(this))
                {
                    return;
                }
                Running.Add(this);
            }
            ActivitiesChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Complete()
        {
            bool removed;
            lock (Running)
            {
                removed = Running.Remove(this);
            }
            if (removed)
            {
                ActivitiesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void End()
        {
            Complete();
        }

        public void Stop()
        {
            Complete();
        }

        public void Remove()
        {
            Complete();
        }

        public void Dispose()
        {
            Complete();
        }

        public override string ToString()
        {
            return Description ?? Name;
        }
    }

    public static class ActivityManager
    {
        public static Activity StartActivity(string name = null, string description = null)
        {
            return new Activity(name, description);
        }

        public static void FinishActivity(Activity activity)
        {
            if (activity != null)
            {
                activity.Complete();
            }
        }
    }

    public static class ActivityProxy
    {
        /// <summary>Starts an activity unless one of that name is running already (which is then returned).</summary>
        public static Activity StartNoNesting(string name, string description)
        {
            Activity running = Activity.Activities.FirstOrDefault(a => a.Name == name);
            return running ?? new Activity(name, description);
        }
    }
}

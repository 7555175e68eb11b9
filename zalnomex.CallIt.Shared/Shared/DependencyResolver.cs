// Service locator of the client: registered instances, otherwise concrete classes built once.
namespace zalnomex.CallIt.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public static class DependencyResolver
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<string, object> Instances = new Dictionary<string, object>();

        private static string KeyOf(Type type, string name)
        {
            return name ?? type.FullName;
        }

        public static void AddDependency<T>(T instance)
        {
            AddDependency(typeof(T).FullName, instance);
        }

        public static void AddDependency(string name, object instance)
        {
            lock (Sync)
            {
                Instances[name] = instance;
            }
        }

        public static void Release<T>()
        {
            Release(typeof(T).FullName);
        }

        public static void Release(string name)
        {
            lock (Sync)
            {
                Instances.Remove(name);
            }
        }

        public static T Resolve<T>()
        {
            return (T)Resolve(typeof(T), null);
        }

        public static T Resolve<T>(string name)
        {
            return (T)Resolve(typeof(T), name);
        }

        public static object Resolve(Type type, string name)
        {
            string key = KeyOf(type, name);
            lock (Sync)
            {
                object instance;
                if (Instances.TryGetValue(key, out instance))
                {
                    return instance;
                }
                if (name != null && Instances.TryGetValue(type.FullName, out instance))
                {
                    return instance;
                }
            }
            if (name == null)
            {
                lock (Sync)
                {
                    object[] assignable = Instances.Values.Where(type.IsInstanceOfType).Distinct().ToArray();
                    if (assignable.Length == 1)
                    {
                        return assignable[0];
                    }
                }
            }
            Type concrete = type;
            if (type.IsAbstract || type.IsInterface)
            {
                Type[] implementations = type.Assembly.GetTypes().Where(t => !t.IsAbstract && !t.IsInterface && type.IsAssignableFrom(t)).ToArray();
                if (implementations.Length != 1)
                {
                    throw new InvalidOperationException("No dependency registered for " + key + ".");
                }
                concrete = implementations[0];
            }
            object created = Create(concrete);
            lock (Sync)
            {
                object existing;
                if (Instances.TryGetValue(key, out existing))
                {
                    return existing;
                }
                Instances[key] = created;
            }
            return created;
        }

        /// <summary>Fills the object's unset public properties whose type is registered.</summary>
        public static void ConfigureObject(object target)
        {
            foreach (PropertyInfo property in target.GetType().GetProperties().Where(p => p.CanWrite && p.CanRead && p.GetIndexParameters().Length == 0))
            {
                object registered;
                lock (Sync)
                {
                    Instances.TryGetValue(property.PropertyType.FullName, out registered);
                }
                if (registered != null && property.GetValue(target) == null)
                {
                    property.SetValue(target, registered);
                }
            }
        }

        private static object Create(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors()
                .Where(c => c.GetParameters().All(p => p.ParameterType.IsClass && p.ParameterType != typeof(string) || p.ParameterType.IsInterface))
                .OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
            {
                return Activator.CreateInstance(type, true);
            }
            object[] arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType, null)).ToArray();
            return constructor.Invoke(arguments);
        }
    }
}

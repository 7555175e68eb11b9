/*
 * Wraps a method found by name on a type so it can be called on a target with at most one
 * argument. It also keeps an optional companion method returning bool, whose name is a resource
 * string joined to that name. Create does all lookup and validation and fills the fields. Invoke
 * and InvokeFunc first pass the target through EnsureTarget, then call the stored method, and
 * rethrow any failure wrapped with a message naming the method and the type.
 */
using System;
using System.Reflection;
using System.Text;

namespace Holders
{
    /// <summary>
    /// The fields are set only by Create.
    /// </summary>
    internal sealed class MethodInvoker { public MethodInvoker() { }
        System.Type targetType;
        string methodName;
        MethodInfo method;
        MethodInfo canMethod;
        bool methodHasParameter;
        bool canMethodHasParameter;
        /// <summary>
        /// The parameter is passed in a one-element array only when the method takes one parameter;
        /// otherwise the argument array is null and parameter is ignored. A
        /// TargetInvocationException is wrapped using SharedHolder106.Call(ex) rather than ex
        /// itself. InstanceHolder059.Invoke runs in finally after both success and failure.
        /// </summary>
        public void Invoke(object target, object parameter) { EnsureTarget(target); try { if (methodHasParameter) { SlotHolder128.Call(this.method, target, new object[] { parameter }); } else { SlotHolder128.Call(this.method, target, null); } } catch (TargetInvocationException ex) { throw SelfHolder0612.Invoke(StaticHolder0712.Invoke(ResourceStrings.GetString(21845), this.methodName, SelfHolder085.Call(this.targetType)), SharedHolder106.Call(ex)); } catch (Exception ex) { throw SelfHolder0612.Invoke(StaticHolder0712.Invoke(ResourceStrings.GetString(21845), this.methodName, SelfHolder085.Call(this.targetType)), ex); } finally { InstanceHolder059.Invoke(); } }
        /// <summary>
        /// Returns true without checking the target when the test of canMethod against null passes,
        /// the same test Create uses to reject a failed lookup. Otherwise the companion's result is
        /// cast to bool.
        /// </summary>
        public bool InvokeFunc(object target, object parameter) { if (InstanceHolder045.Invoke(this.canMethod, null)) { return true; } EnsureTarget(target); try { if (this.canMethodHasParameter) { object result = SlotHolder128.Call(this.canMethod, target, new object[] { parameter }); return (bool)result; } return (bool)SlotHolder128.Call(this.canMethod, target, null); } catch (TargetInvocationException ex) { throw SelfHolder0612.Invoke(StaticHolder0712.Invoke(ResourceStrings.GetString(22001), this.methodName, SelfHolder085.Call(this.targetType)), SharedHolder106.Call(ex)); } catch (Exception ex) { throw SelfHolder0612.Invoke(StaticHolder0712.Invoke(ResourceStrings.GetString(22001), this.methodName, SelfHolder085.Call(this.targetType)), ex); } }
        /// <summary>
        /// A null target throws. A second check of the target, through Holder0864 against
        /// targetType, throws with a message that also names the target's own type.
        /// </summary>
        void EnsureTarget(object target) { if (target == null) { string message = Holder0553.Invoke(new string[] { ResourceStrings.GetString(22199), this.methodName, ResourceStrings.GetString(22252), SelfHolder085.Call(this.targetType), ResourceStrings.GetString(22271) }); throw SingletonHolder0053.Invoke(message); } if (SingletonHolder7.Invoke(Holder0864.Call(target), this.targetType)) { string message = Holder0553.Invoke(new string[] { ResourceStrings.GetString(22199), this.methodName, ResourceStrings.GetString(22252), SelfHolder085.Call(this.targetType), ResourceStrings.GetString(22328), SelfHolder085.Call(Holder0864.Call(target)) }); throw Slot026.Invoke(message); } }
        /// <summary>
        /// Example: a method with two parameters fails the parameterCount &gt; 1 check and throws;
        /// a method with one parameter sets methodHasParameter to true. A companion method that is
        /// found must pass the bool return-type check and take at most one parameter, or Create
        /// throws.
        /// </summary>
        public static MethodInvoker Create(Type type, string name) { MethodInvoker invoker = new MethodInvoker(); invoker.targetType = type; invoker.methodName = name; MethodInfo method = SelfInstanceHolder71.Call(type, name); if (InstanceHolder045.Invoke(method, null)) { throw Slot026.Invoke(InstanceHolder0452.Invoke(ResourceStrings.GetString(22423), name, ResourceStrings.GetString(22454), SelfHolder085.Call(type))); } int parameterCount = SlotHolder13.Call(method).Length; if (parameterCount > 1) { string message = Holder0553.Invoke(new string[] { ResourceStrings.GetString(22511), SelfHolder085.Call(type), ResourceStrings.GetString(12671), SingletonHolder0592.Call(method), ResourceStrings.GetString(22534) }); throw Slot026.Invoke(message); } invoker.method = method; invoker.methodHasParameter = parameterCount == 1; MethodInfo canMethod = SelfInstanceHolder71.Call(type, InstanceHolder0523.Invoke(ResourceStrings.GetString(22666), name)); if (MethodInequality.Invoke(canMethod, null)) { if (SingletonHolder7.Invoke(SingletonHolder1035.Call(canMethod), StaticHolder0532.Invoke(typeof(bool).TypeHandle))) { string message = Holder0553.Invoke(new string[] { ResourceStrings.GetString(22511), SelfHolder085.Call(type), ResourceStrings.GetString(12671), SingletonHolder0592.Call(method), ResourceStrings.GetString(22673) }); throw Slot026.Invoke(message); } int canParameterCount = SlotHolder13.Call(canMethod).Length; if (canParameterCount > 1) { string message = Holder0553.Invoke(new string[] { ResourceStrings.GetString(22511), SelfHolder085.Call(type), ResourceStrings.GetString(12671), SingletonHolder0592.Call(method), ResourceStrings.GetString(22873) }); throw Slot026.Invoke(message); } invoker.canMethod = canMethod; invoker.canMethodHasParameter = canParameterCount == 1; } return invoker; }
    }
}

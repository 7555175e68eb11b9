/*
 * Binds a method of a type by name, with an optional boolean condition method, and calls them on
 * instances through reflection. Also holds a WPF binding and converter that replace an
 * ObservableCollection<T> source with a wrapper, which forwards the source's change events through
 * a dispatch helper. The remaining pieces are a wait handle whose handle comes from a native call,
 * and a plain collection of notification bindings. A ReflectiveAccessor is usable only after the
 * static Bind has filled its fields; Invoke and TestCondition then reject a null target or one
 * whose type fails a comparison with the bound type, and rethrow failures through an exception
 * built from the method name and the type. On the collection side, the binding installs the
 * converter, the converter builds a DispatchingCollectionWrapper<T> for the concrete item type
 * through a constructor found by reflection, and the wrapper sends reads and writes straight to
 * the source while enumeration works on a copy.
 */
namespace InstanceHolders {
    
    
    /// <summary>Calls a named method, and an optional boolean condition method, on instances of a type through reflection.</summary>
    internal sealed class ReflectiveAccessor {
        
        /// <summary>
        /// Type given to Bind; it appears in every error message and is compared with the runtime
        /// type of each target in CheckTarget.
        /// </summary>
        private System.Type targetType;
        
        /// <summary>
        /// Name given to Bind; it appears in error messages and, combined with an embedded string,
        /// forms the name used to look up the condition method.
        /// </summary>
        private string methodName;
        
        /// <summary>
        /// Set only by Bind, after the lookup result was checked against null, so an accessor
        /// returned by Bind always has it.
        /// </summary>
        private System.Reflection.MethodInfo invokeMethod;
        
        /// <summary>
        /// Stays null when Bind finds no condition method; TestCondition then returns a fixed
        /// embedded value instead of calling anything.
        /// </summary>
        private System.Reflection.MethodInfo conditionMethod;
        
        /// <summary>
        /// Set by Bind from the method's parameter count; it decides whether Invoke builds an
        /// argument array or passes null.
        /// </summary>
        private bool invokeTakesArgument;
        
        private bool conditionTakesArgument;
        
        /// <summary>
        /// Leaves every field at its default, so only an instance produced by Bind has a method, a
        /// type and a name to work with.
        /// </summary>
        public ReflectiveAccessor() {
        }
        
        /// <summary>Invokes the bound method on the target, passing the argument when the method takes one.</summary>
        public void Invoke(object target, object argument) {
            // preconditions
            CheckTarget(target);
            // Both catch blocks rethrow through the same helper, with the same embedded message,
            // methodName and text from targetType. A TargetInvocationException first goes through
            // another helper before becoming the inner argument, while any other exception is
            // passed as it is.
            try {
                // invocation
                if (invokeTakesArgument) {
                    // The array length and the slot index come from embedded reads. The caller's
                    // argument is put in that slot, and the array goes with the method and target
                    // to the invoking helper.
                    object[] arguments = new object[EmbeddedBinaryReader.ReadInt32(1528)];
                    arguments[EmbeddedBinaryReader.ReadInt32(1532)] = argument;
                    object result = ValueHolder34.c4f2ccdf4ef523553e5fcc32b15b81c6c(invokeMethod, target, arguments);
                }
                else {
                    // With no argument expected, null replaces the argument array and the caller's
                    // argument is ignored; in both branches the call's result is discarded.
                    object result = ValueHolder34.c4f2ccdf4ef523553e5fcc32b15b81c6c(invokeMethod, target, null);
                }
            }
            catch (System.Reflection.TargetInvocationException invocationException) {
                throw SingletonHolder0162.c68d0d59f48521df3cb91d4809b0988cb(Sentinel012.c68d0d59f48521df3cb91d4809b0988cb(EmbeddedStringReader.ReadString(21922), methodName, ValueHolder109.c4f2ccdf4ef523553e5fcc32b15b81c6c(targetType)), Sentinel141.c4f2ccdf4ef523553e5fcc32b15b81c6c(invocationException));
            }
            catch (System.Exception exception) {
                throw SingletonHolder0162.c68d0d59f48521df3cb91d4809b0988cb(Sentinel012.c68d0d59f48521df3cb91d4809b0988cb(EmbeddedStringReader.ReadString(21922), methodName, ValueHolder109.c4f2ccdf4ef523553e5fcc32b15b81c6c(targetType)), exception);
            }
            finally {
                // Runs after success and after either rethrow, so this helper call happens on
                // every path out of Invoke.
                SingletonHolder0773.c68d0d59f48521df3cb91d4809b0988cb();
            }
        }
        
        /// <summary>Evaluates the bound condition method on the target, passing the argument when the method takes one.</summary>
        public bool TestCondition(object target, object argument) {
            // preconditions
            if (StaticHolder115.c68d0d59f48521df3cb91d4809b0988cb(conditionMethod, null)) {
                // Without a condition method the answer is a fixed embedded value and CheckTarget
                // is skipped, so even a null target gets that value here.
                return EmbeddedBinaryReader.ReadInt32(1536) != 0;
            }
            // The target is checked only once a condition method exists, which differs from
            // Invoke, where the check always comes first.
            CheckTarget(target);
            bool result;
            try {
                // invocation
                if (conditionTakesArgument) {
                    object[] arguments = new object[EmbeddedBinaryReader.ReadInt32(1540)];
                    arguments[EmbeddedBinaryReader.ReadInt32(1544)] = argument;
                    // The helper's result is cast to bool. Bind rejected any condition whose
                    // return type failed its comparison with bool, so the cast rests on that
                    // binding-time check.
                    result = ((bool)(ValueHolder34.c4f2ccdf4ef523553e5fcc32b15b81c6c(conditionMethod, target, arguments)));
                }
                else {
                    result = ((bool)(ValueHolder34.c4f2ccdf4ef523553e5fcc32b15b81c6c(conditionMethod, target, null)));
                }
            }
            catch (System.Reflection.TargetInvocationException invocationException) {
                // Same wrapping as in Invoke, but with a different embedded message string.
                throw SingletonHolder0162.c68d0d59f48521df3cb91d4809b0988cb(Sentinel012.c68d0d59f48521df3cb91d4809b0988cb(EmbeddedStringReader.ReadString(22078), methodName, ValueHolder109.c4f2ccdf4ef523553e5fcc32b15b81c6c(targetType)), Sentinel141.c4f2ccdf4ef523553e5fcc32b15b81c6c(invocationException));
            }
            catch (System.Exception exception) {
                throw SingletonHolder0162.c68d0d59f48521df3cb91d4809b0988cb(Sentinel012.c68d0d59f48521df3cb91d4809b0988cb(EmbeddedStringReader.ReadString(22078), methodName, ValueHolder109.c4f2ccdf4ef523553e5fcc32b15b81c6c(targetType)), exception);
            }
            // Reached only when one of the two branches assigned result without throwing.
            return result;
        }
        
        /// <summary>
        /// Runs two checks in order: first null, then a comparison between the target's runtime
        /// type and targetType. Each check builds a string array of message parts, hands it to a
        /// helper and throws what a second helper returns. The null case and the type case throw
        /// through different helpers.
        /// </summary>
        private void CheckTarget(object target) {
            if ((target == null)) {
                // The array size and every slot index are embedded reads; the parts are embedded
                // strings interleaved with methodName and text from targetType.
                string[] parts = new string[EmbeddedBinaryReader.ReadInt32(1548)];
                parts[EmbeddedBinaryReader.ReadInt32(1552)] = EmbeddedStringReader.ReadString(22276);
                parts[EmbeddedBinaryReader.ReadInt32(1556)] = methodName;
                parts[EmbeddedBinaryReader.ReadInt32(1560)] = EmbeddedStringReader.ReadString(22329);
                parts[EmbeddedBinaryReader.ReadInt32(1564)] = ValueHolder109.c4f2ccdf4ef523553e5fcc32b15b81c6c(targetType);
                parts[EmbeddedBinaryReader.ReadInt32(1568)] = EmbeddedStringReader.ReadString(22348);
                throw SingletonHolder1203.c68d0d59f48521df3cb91d4809b0988cb(SingletonHolder1152.c68d0d59f48521df3cb91d4809b0988cb(parts));
            }
            // Reached only with a non-null target, since the null case has already thrown.
            if (SingletonHolder0274.c68d0d59f48521df3cb91d4809b0988cb(SingletonHolder121.c4f2ccdf4ef523553e5fcc32b15b81c6c(target), targetType)) {
                string[] parts = new string[EmbeddedBinaryReader.ReadInt32(1572)];
                parts[EmbeddedBinaryReader.ReadInt32(1576)] = EmbeddedStringReader.ReadString(22276);
                parts[EmbeddedBinaryReader.ReadInt32(1580)] = methodName;
                parts[EmbeddedBinaryReader.ReadInt32(1584)] = EmbeddedStringReader.ReadString(22329);
                parts[EmbeddedBinaryReader.ReadInt32(1588)] = ValueHolder109.c4f2ccdf4ef523553e5fcc32b15b81c6c(targetType);
                parts[EmbeddedBinaryReader.ReadInt32(1592)] = EmbeddedStringReader.ReadString(22405);
                // Unlike the null case, this message also carries text built from the target's own
                // runtime type, so both types show in it.
                parts[EmbeddedBinaryReader.ReadInt32(1596)] = ValueHolder109.c4f2ccdf4ef523553e5fcc32b15b81c6c(SingletonHolder121.c4f2ccdf4ef523553e5fcc32b15b81c6c(target));
                // Thrown through Holder073, the same helper Bind uses for its binding errors, not
                // the helper used for a null target.
                throw Holder073.c68d0d59f48521df3cb91d4809b0988cb(SingletonHolder1152.c68d0d59f48521df3cb91d4809b0988cb(parts));
            }
        }
        
        /// <summary>Binds the named method of the type and its optional condition method.</summary>
        public static ReflectiveAccessor Bind(System.Type type, string name) {
            // Fields are filled one by one on a fresh instance; any throw below abandons it, so a
            // caller never receives a half-bound accessor.
            ReflectiveAccessor accessor = new ReflectiveAccessor();
            accessor.targetType = type;
            accessor.methodName = name;
            // A null lookup result ends binding with an error that names the method and the type.
            System.Reflection.MethodInfo method = InstanceHolder0974.c4f2ccdf4ef523553e5fcc32b15b81c6c(type, name);
            if (StaticHolder115.c68d0d59f48521df3cb91d4809b0988cb(method, null)) {
                throw Holder073.c68d0d59f48521df3cb91d4809b0988cb(SingletonHolder009.c68d0d59f48521df3cb91d4809b0988cb(EmbeddedStringReader.ReadString(22500), name, EmbeddedStringReader.ReadString(22531), ValueHolder109.c4f2ccdf4ef523553e5fcc32b15b81c6c(type)));
            }
            // This count feeds both the limit check just below and invokeTakesArgument.
            int parameterCount = InstanceHolder0865.c4f2ccdf4ef523553e5fcc32b15b81c6c(method).Length;
            System.Reflection.MethodInfo condition;
            int conditionParameterCount;
            // A method with more parameters than an embedded limit is rejected; the message holds
            // the type and text from the method itself.
            if ((parameterCount > EmbeddedBinaryReader.ReadInt32(1600))) {
                string[] parts = new string[EmbeddedBinaryReader.ReadInt32(1604)];
                parts[EmbeddedBinaryReader.ReadInt32(1608)] = EmbeddedStringReader.ReadString(22588);
                parts[EmbeddedBinaryReader.ReadInt32(1612)] = ValueHolder109.c4f2ccdf4ef523553e5fcc32b15b81c6c(type);
                parts[EmbeddedBinaryReader.ReadInt32(1616)] = EmbeddedStringReader.ReadString(12748);
                parts[EmbeddedBinaryReader.ReadInt32(1620)] = Marker144.c4f2ccdf4ef523553e5fcc32b15b81c6c(method);
                parts[EmbeddedBinaryReader.ReadInt32(1624)] = EmbeddedStringReader.ReadString(22611);
                throw Holder073.c68d0d59f48521df3cb91d4809b0988cb(SingletonHolder1152.c68d0d59f48521df3cb91d4809b0988cb(parts));
            }
            accessor.invokeMethod = method;
            // True only when the count equals a second embedded value; any other count within the
            // limit leaves it false, and Invoke then passes null.
            accessor.invokeTakesArgument = ((parameterCount == EmbeddedBinaryReader.ReadInt32(1628)));
            // The condition is found by a name made from an embedded string and name. A missing
            // condition is not an error: conditionMethod stays null.
            condition = InstanceHolder0974.c4f2ccdf4ef523553e5fcc32b15b81c6c(type, SharedHolder041.c68d0d59f48521df3cb91d4809b0988cb(EmbeddedStringReader.ReadString(22743), name));
            if (InstanceHolder144.c68d0d59f48521df3cb91d4809b0988cb(condition, null)) {
                // The return type is checked before the parameter count. Its error message shows
                // the main method, not the condition method.
                if (SingletonHolder0274.c68d0d59f48521df3cb91d4809b0988cb(SingletonHolder123.c4f2ccdf4ef523553e5fcc32b15b81c6c(condition), SingletonHolder0182.c68d0d59f48521df3cb91d4809b0988cb(typeof(bool).TypeHandle))) {
                    string[] parts = new string[EmbeddedBinaryReader.ReadInt32(1632)];
                    parts[EmbeddedBinaryReader.ReadInt32(1636)] = EmbeddedStringReader.ReadString(22588);
                    parts[EmbeddedBinaryReader.ReadInt32(1640)] = ValueHolder109.c4f2ccdf4ef523553e5fcc32b15b81c6c(type);
                    parts[EmbeddedBinaryReader.ReadInt32(1644)] = EmbeddedStringReader.ReadString(12748);
                    parts[EmbeddedBinaryReader.ReadInt32(1648)] = Marker144.c4f2ccdf4ef523553e5fcc32b15b81c6c(method);
                    parts[EmbeddedBinaryReader.ReadInt32(1652)] = EmbeddedStringReader.ReadString(22750);
                    throw Holder073.c68d0d59f48521df3cb91d4809b0988cb(SingletonHolder1152.c68d0d59f48521df3cb91d4809b0988cb(parts));
                }
                conditionParameterCount = InstanceHolder0865.c4f2ccdf4ef523553e5fcc32b15b81c6c(condition).Length;
                // Same limit pattern as for the main method, with its own embedded limit.
                if ((conditionParameterCount > EmbeddedBinaryReader.ReadInt32(1656))) {
                    string[] parts = new string[EmbeddedBinaryReader.ReadInt32(1660)];
                    parts[EmbeddedBinaryReader.ReadInt32(1664)] = EmbeddedStringReader.ReadString(22588);
                    parts[EmbeddedBinaryReader.ReadInt32(1668)] = ValueHolder109.c4f2ccdf4ef523553e5fcc32b15b81c6c(type);
                    parts[EmbeddedBinaryReader.ReadInt32(1672)] = EmbeddedStringReader.ReadString(12748);
                    parts[EmbeddedBinaryReader.ReadInt32(1676)] = Marker144.c4f2ccdf4ef523553e5fcc32b15b81c6c(method);
                    parts[EmbeddedBinaryReader.ReadInt32(1680)] = EmbeddedStringReader.ReadString(22950);
                    throw Holder073.c68d0d59f48521df3cb91d4809b0988cb(SingletonHolder1152.c68d0d59f48521df3cb91d4809b0988cb(parts));
                }
                // Assigned only after both the return-type check and the parameter check have
                // passed.
                accessor.conditionMethod = condition;
                accessor.conditionTakesArgument = ((conditionParameterCount == EmbeddedBinaryReader.ReadInt32(1684)));
            }
            return accessor;
        }
    }
}
namespace zalnomex.CallIt.Frontend.Components.Mvvm {
    
    
    /// <summary>
    /// Binding component for dispatching collection bindings.
    /// </summary>
    public class DispatchingCollectionBinding : BindingDecoratorBase {
        
        /// <summary>
        /// Gives each binding instance its own converter; the inner Binding keeps whatever value
        /// the base class gives it.
        /// </summary>
        public DispatchingCollectionBinding() {
            this.Converter = new DispatchingCollectionConverter();
        }
        
        /// <summary>
        /// Builds the inner System.Windows.Data.Binding from the path before the converter is set.
        /// </summary>
        public DispatchingCollectionBinding(string path) {
            this.Binding = new System.Windows.Data.Binding(path);
            this.Converter = new DispatchingCollectionConverter();
        }
    }
    
    /// <summary>
    /// Converts <see cref="System.Collections.ObjectModel.ObservableCollection{T}"/> to <see cref="DispatchingCollectionWrapper{T}"/> that will call the
    /// collection changed handlers on the current dispatcher thread.
    /// </summary>
    public class DispatchingCollectionConverter : System.Windows.Data.IValueConverter {
        
        public DispatchingCollectionConverter() {
        }
        
        /// <summary>
        /// Ignores targetType, parameter and culture; the result depends only on the value.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return WrapIfObservable(value);
        }
        
        /// <summary>
        /// Throws whatever the helper returns, for every value, so changes in the target never flow
        /// back to the source.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw InstanceHolders.ValueHolder76.c68d0d59f48521df3cb91d4809b0988cb();
        }
        
        /// <summary>
        /// Returns null for null, a new wrapper for a value that passes both type checks, and the
        /// value itself otherwise.
        /// </summary>
        private static object WrapIfObservable(object value) {
            if ((value == null)) {
                return null;
            }
            System.Type valueType = InstanceHolders.SingletonHolder121.c4f2ccdf4ef523553e5fcc32b15b81c6c(value);
            // The first check on the runtime type must pass before its generic definition is
            // compared with ObservableCollection<>, and only then are the type arguments read.
            if (InstanceHolders.Marker054.c4f2ccdf4ef523553e5fcc32b15b81c6c(valueType)) {
                if (InstanceHolders.InstanceHolder0913.c68d0d59f48521df3cb91d4809b0988cb(InstanceHolders.SingletonHolder0553.c4f2ccdf4ef523553e5fcc32b15b81c6c(valueType), InstanceHolders.SingletonHolder0182.c68d0d59f48521df3cb91d4809b0988cb(typeof(System.Collections.ObjectModel.ObservableCollection<>).TypeHandle))) {
                    // The item type is read from the value type's type arguments at an embedded
                    // index.
                    System.Type itemType = InstanceHolders.SingletonHolder1243.c4f2ccdf4ef523553e5fcc32b15b81c6c(valueType)[InstanceHolders.EmbeddedBinaryReader.ReadInt32(1688)];
                    System.Type wrapperDefinition = InstanceHolders.SingletonHolder0182.c68d0d59f48521df3cb91d4809b0988cb(typeof(DispatchingCollectionWrapper<>).TypeHandle);
                    System.Type[] typeArguments = new System.Type[InstanceHolders.EmbeddedBinaryReader.ReadInt32(1692)];
                    typeArguments[InstanceHolders.EmbeddedBinaryReader.ReadInt32(1696)] = itemType;
                    // The wrapper type is closed over that item type; for an
                    // ObservableCollection<Order>, with Order as the item read above, it is
                    // DispatchingCollectionWrapper<Order>.
                    System.Type wrapperType = InstanceHolders.Sentinel092.c4f2ccdf4ef523553e5fcc32b15b81c6c(wrapperDefinition, typeArguments);
                    System.Type[] constructorTypes = new System.Type[InstanceHolders.EmbeddedBinaryReader.ReadInt32(1700)];
                    constructorTypes[InstanceHolders.EmbeddedBinaryReader.ReadInt32(1704)] = valueType;
                    // The constructor is looked up with the value's runtime type as its single
                    // parameter type, which matches the wrapper's public constructor taking
                    // ObservableCollection<T>.
                    System.Reflection.ConstructorInfo constructor = InstanceHolders.Singleton95.c4f2ccdf4ef523553e5fcc32b15b81c6c(wrapperType, constructorTypes);
                    object[] constructorArguments = new object[InstanceHolders.EmbeddedBinaryReader.ReadInt32(1708)];
                    constructorArguments[InstanceHolders.EmbeddedBinaryReader.ReadInt32(1712)] = value;
                    // The constructor receives the value itself, and the wrapper stores that
                    // reference, so both share one underlying collection.
                    return InstanceHolders.SharedHolder093.c4f2ccdf4ef523553e5fcc32b15b81c6c(constructor, constructorArguments);
                }
            }
            // Values that fail either type check, including other collections, pass through
            // unchanged.
            return value;
        }
    }
    
    /// <summary>
    /// Wraps another ObservableCollection to allow dispatching all events to the correct thread.
    /// </summary>
    public class DispatchingCollectionWrapper<T> : System.Collections.Specialized.INotifyCollectionChanged, System.Collections.Generic.ICollection<T> {
        
        /// <summary>
        /// The wrapped source. Every ICollection&lt;T&gt; member except enumeration and IsReadOnly
        /// reads or writes it directly, on the caller's thread.
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<T> collection;
        
        /// <summary>
        /// Creates a new DispatchingCollectionWrapper.
        /// </summary>
        /// <param name="source">The collection to wrap.</param>
        public DispatchingCollectionWrapper(System.Collections.ObjectModel.ObservableCollection<T> source) {
            this.collection = source;
            // The handler is registered weakly, so the source does not keep the wrapper
            // reachable. A null source throws ArgumentNullException here.
            System.Collections.Specialized.CollectionChangedEventManager.AddHandler(this.collection, new System.EventHandler<System.Collections.Specialized.NotifyCollectionChangedEventArgs>(this.OnSourceCollectionChanged));
        }
        
        /// <summary>
        /// When the collection changes, dispatches the event to the listener.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">The event data.</param>
        private void OnSourceCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args) {
            // Passes the source's args on unchanged; the original sender is dropped, and
            // OnCollectionChanged uses the wrapper as sender.
            this.OnCollectionChanged(args);
        }
        
        /// <summary>
        /// Fired when the wrapped collection changes, but raised through the dispatcher.
        /// </summary>
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        
        /// <summary>
        /// Marshals the event to the current dispatcher thread.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs args) {
            // Copies the delegate into a local, so a handler removed on another thread after the
            // null check cannot leave the call with a null delegate; the lambda captures this
            // local, not the event field.
            System.Collections.Specialized.NotifyCollectionChangedEventHandler handler = this.CollectionChanged;
            if ((handler != null)) {
                // Nothing is queued when there are no listeners. Otherwise the handlers run inside
                // an Action given to a helper, with the wrapper as sender and the source's args;
                // when they run is up to that helper.
                InstanceHolders.InstanceHolder142.c68d0d59f48521df3cb91d4809b0988cb(new System.Action(() => InstanceHolders.InstanceHolder0254.c4f2ccdf4ef523553e5fcc32b15b81c6c(handler, this, args)));
            }
        }
        
        /// <summary>
        /// Returns enumerator around the copied collection. Copying is required to ensure the iteration of the collection was still possible
        /// when it changes from another thread.
        /// </summary>
        public System.Collections.Generic.IEnumerator<T> GetEnumerator() {
            // Each call builds a new List<T>, so every enumeration costs a full copy, and later
            // changes to the source are not seen by an enumerator already handed out.
            return System.Linq.Enumerable.ToList<T>(this.collection).GetEnumerator();
        }
        
        /// <summary>
        /// The non-generic path uses the same snapshot.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
        
        /// <summary>
        /// Adds an item directly to the wrapped collection.
        /// </summary>
        /// <param name="item"></param>
        public void Add(T item) {
            // Add, Clear and Remove raise the source's own CollectionChanged, which comes back
            // through OnSourceCollectionChanged to this wrapper's listeners.
            this.collection.Add(item);
        }
        
        /// <summary>
        /// Clears the contents of the wrapped collection.
        /// </summary>
        public void Clear() {
            this.collection.Clear();
        }
        
        /// <summary>
        /// Checks if the item are contained directly in the wrapped collection.
        /// </summary>
        /// <param name="item"></param>
        public bool Contains(T item) {
            return this.collection.Contains(item);
        }
        
        /// <summary>
        /// Copies the contents of the wrapped collection to the specified array.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(T[] array, int arrayIndex) {
            this.collection.CopyTo(array, arrayIndex);
        }
        
        /// <summary>
        /// Removes an item directly from the wrapped collection.
        /// </summary>
        /// <param name="item"></param>
        public bool Remove(T item) {
            return this.collection.Remove(item);
        }
        
        /// <summary>
        /// Gets the count of the wrapped collection.
        /// </summary>
        public int Count {
            get {
                return this.collection.Count;
            }
        }
        
        /// <summary>
        /// Returns whether the collection is read-only.
        /// </summary>
        public bool IsReadOnly {
            get {
                // Comes from an embedded value, not from the source collection.
                return InstanceHolders.EmbeddedBinaryReader.ReadInt32(1716) != 0;
            }
        }
    }
}
namespace InstanceHolders {
    
    
    /// <summary>Wait handle created through a native call under a given name.</summary>
    internal sealed class NamedWaitHandle : System.Threading.WaitHandle {
        
        /// <summary>Creates the native wait handle from the given values and name.</summary>
        internal NamedWaitHandle(int first, int second, string name) {
            // The native call gets IntPtr.Zero first, then the two integers and the name as given.
            // The returned handle is then attached to this WaitHandle by a helper, so the wait
            // below has a handle to use.
            System.IntPtr handle = NativeSync.c24ede36b74206a87f3595c83c4f789bf(System.IntPtr.Zero, first, second, name);
            SentinelCw.c68d0d59f48521df3cb91d4809b0988cb(this, handle);
        }
        
        /// <summary>Waits for the handle with the default timeout.</summary>
        internal int WaitForSignal() {
            // Uses a default timeout read from the embedded table.
            return this.WaitForSignal(EmbeddedBinaryReader.ReadInt32(35224));
        }
        
        /// <summary>Waits for the handle with the given timeout.</summary>
        internal int WaitForSignal(int timeout) {
            // The native call overwrites this starting value through its out parameter. The value
            // is returned only when that call reports success; otherwise the helper's exception is
            // thrown.
            int result = EmbeddedBinaryReader.ReadInt32(35228);
            if (!NativeSync.cd31a14c8793029aace2677d3be205ae8(Marker044.c68d0d59f48521df3cb91d4809b0988cb(this), timeout, out result)) {
                throw InstanceHolder1224.c68d0d59f48521df3cb91d4809b0988cb();
            }
            return result;
        }
    }
}
namespace zalnomex.CallIt.Frontend.Components.Mvvm {
    
    
    /// <summary>
    /// Holds the notification bindings within an PropertyBinding.
    /// </summary>
    public class NotificationBindings : System.Collections.ObjectModel.Collection<NotificationBinding> {
        
        /// <summary>
        /// Adds nothing to Collection&lt;NotificationBinding&gt;; adding, inserting, removing and
        /// indexing all come from the base class.
        /// </summary>
        public NotificationBindings() {
        }
    }
}

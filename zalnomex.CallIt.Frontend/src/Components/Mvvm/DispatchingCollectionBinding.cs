/*
 * A binding decorator whose constructors both install a new DispatchingCollectionConverter; the
 * string overload also sets Binding to a new Binding on that path.
 */
using System;
using System.Windows.Data;
using System.Windows.Threading;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    public class DispatchingCollectionBinding : BindingDecoratorBase
    {

        public DispatchingCollectionBinding()
        {
            Converter = new DispatchingCollectionConverter();
        }

        public DispatchingCollectionBinding(string path)
        {
            Binding = new Binding(path);
            Converter = new DispatchingCollectionConverter();
        }

    }
}

// Shared library: async operation failure path, localization fallback, resolver registrations.
namespace CallIt.Tests
{
    using System;
    using System.Threading;
    using Xunit;
    using Assert = Xunit.Assert;
    using zalnomex.CallIt.Shared;
    using zalnomex.CallIt.Shared.Async;
    using zalnomex.CallIt.Shared.Localization;

    public class SharedTests
    {
        [Fact]
        public void FailingOperationReachesFailureHandlerOnly()
        {
            var failure = new ManualResetEvent(false);
            bool succeeded = false;
            Exception caught = null;
            var operation = new AsyncOperation(op => { throw new InvalidOperationException("device gone"); });
            operation.OnComplete(() => succeeded = true);
            operation.Failed(() => { caught = operation.Exception; failure.Set(); });

            Assert.True(failure.WaitOne(5000));
            Assert.False(succeeded);
            Assert.Equal("device gone", caught.Message);
            Assert.Equal(AsyncOperationState.Failed, operation.State);
        }

        [Fact]
        public void LocalizedStringFallsBackToItsDefault()
        {
            var text = new LocString { Key = "Tests.NoSuchKey", DefaultText = "Sending test e-mail..." };

            Assert.Equal("Sending test e-mail...", text.ToString());
            Assert.Equal("Warnung", WithLanguage("de", () => new LocString("RESOURCE_STRING_DES_WARNING_TITLE").ToString()));
            Assert.Equal("Warning", WithLanguage("en", () => new LocString("RESOURCE_STRING_DES_WARNING_TITLE").ToString()));
        }

        [Fact]
        public void ResolverHandsBackTheRegisteredInstance()
        {
            var registered = new Registered();
            DependencyResolver.AddDependency(registered);
            DependencyResolver.AddDependency("Named", new Registered());

            Assert.Same(registered, DependencyResolver.Resolve<Registered>());
            Assert.NotSame(registered, DependencyResolver.Resolve<Registered>("Named"));
            Assert.Same(registered, DependencyResolver.Resolve<Consumer>().Dependency);
            Assert.Same(DependencyResolver.Resolve<Consumer>(), DependencyResolver.Resolve<Consumer>());
        }

        private static string WithLanguage(string language, Func<string> read)
        {
            var previous = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
                return read();
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }

        public class Registered
        {
        }

        public class Consumer
        {
            public Consumer(Registered dependency)
            {
                Dependency = dependency;
            }

            public Registered Dependency { get; private set; }
        }
    }
}

/*
 * Loads call forwarding settings from a CallForwardConfigurationAdapter in the background and
 * exposes them for binding. It also tracks a selected call forward entry and a selected internal
 * forwarding entry, and writes the settings back on Save. Initialize starts the load and, once it
 * completes, assigns the result and both default selections through the Dispatcher. Save passes
 * whatever the Configurations property holds when the work runs to the adapter. The view model
 * takes ownership of the adapter and disposes it together with itself.
 */
using System.Linq;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Device.Repositories;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.DialingRules;
using zalnomex.CallIt.Shared.DialingRules.Conditions;
using zalnomex.CallIt.Shared.DialingRules.Filter;
using zalnomex.CallIt.Shared.Profiles;

namespace zalnomex.CallIt.Frontend.ViewModels.Configuration
{
    public class CallForwardViewModel : ViewModelBase, IConfigurationViewModel
    {
        /// <summary>
        /// Injected adapter that reads and writes the call forwarding settings; Dispose releases
        /// it, so it must not be shared with anything that outlives this view model.
        /// </summary>
        private readonly CallForwardConfigurationAdapter configurationAdapter;
        private CallForwardConfigurations configurations;
        private CallForwardConfiguration selectedCallForwardConfiguration;
        private InternalCallForwardingConfiguration selectedInternalCallForwardingConfiguration;


        public CallForwardViewModel(CallForwardConfigurationAdapter configurationAdapter)
        {
            this.configurationAdapter = configurationAdapter;
            // Starts with an empty CallForwardConfigurations so bindings see a non-null object
            // before the asynchronous load in Initialize replaces it.
            configurations = new CallForwardConfigurations();
        }

        public CallForwardConfigurations Configurations
        {
            get { return configurations; }
            // Raises PropertyChanged only when the new value differs by !=; assigning the current
            // instance again notifies nothing, so edits made inside that instance are not
            // announced here.
            set
            {
                if (value != configurations)
                {
                    configurations = value;
                    OnPropertyChanged("Configurations");
                }
            }
        }

        /// <summary>
        /// Entry chosen from the call forward list of Configurations; after loading, Initialize
        /// sets it to the first entry, or to null when that list is empty.
        /// </summary>
        public CallForwardConfiguration SelectedCallForwardConfiguration
        {
            get { return selectedCallForwardConfiguration; }
            set
            {
                if (value != selectedCallForwardConfiguration)
                {
                    selectedCallForwardConfiguration = value;
                    OnPropertyChanged("SelectedCallForwardConfiguration");
                }
            }
        }

        /// <summary>
        /// Entry chosen from Configurations.InternalCallForwardings, defaulted the same way after
        /// loading.
        /// </summary>
        public InternalCallForwardingConfiguration SelectedInternalCallForwardingConfiguration
        {
            get { return selectedInternalCallForwardingConfiguration; }
            set
            {
                if (value != selectedInternalCallForwardingConfiguration)
                {
                    selectedInternalCallForwardingConfiguration = value;
                    OnPropertyChanged("SelectedInternalCallForwardingConfiguration");
                }
            }
        }


        public override void Initialize()
        {
            base.Initialize();

            // async
            var loadDeviceConfigOperation = PhoneManager.DoAsyncWithExceptionHandling(op =>
                                                                                      configurationAdapter.
                                                                                          GetConfigurations());
            // The assignments are queued through the Dispatcher instead of being made in the
            // callback itself, so the bound properties change on the dispatcher's thread.
            var completionHandle = loadDeviceConfigOperation.OnComplete(() =>
                                                                                       {
                                                                                           Dispatcher.InvokeAsync(
                                                                                               () =>
                                                                                                   {
                                                                                                       Configurations =
                                                                                                           loadDeviceConfigOperation
                                                                                                               .Result;
                                                                                                       // Order matters here: Configurations must already
                                                                                                       // hold the loaded result before the defaults are
                                                                                                       // read from it, and FirstOrDefault yields null for
                                                                                                       // an empty list, which clears the selection.
                                                                                                       SelectedCallForwardConfiguration =
                                                                                                           Configurations
                                                                                                               .
                                                                                                               GetCallForwardConfigurations
                                                                                                               ().FirstOrDefault
                                                                                                               ();
                                                                                                       SelectedInternalCallForwardingConfiguration
                                                                                                           =
                                                                                                           Configurations.
                                                                                                               InternalCallForwardings
                                                                                                               .
                                                                                                               FirstOrDefault
                                                                                                               ();
                                                                                                   });
                                                                                       });
        }

        public AsyncOperation Save()
        {
            // Runs the update through the same exception-handling wrapper as the load and returns
            // the operation so the caller can follow its completion; the lambda reads
            // Configurations when it runs, not when Save is called.
            return PhoneManager.DoAsyncWithExceptionHandling(op => { configurationAdapter.UpdateConfigurations(Configurations); })as AsyncOperation;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Disposes the adapter after the base cleanup, because the view model owns the adapter
            // it was given.
            configurationAdapter.Dispose();
        }
    }
}

/*
 * Loads the list of MSN configurations from an MsnConfigurationAdapter in the background, exposes
 * it for binding and saves it back through the adapter. Initialize assigns the loaded list through
 * the Dispatcher once the operation completes. Dispose releases the adapter along with the view
 * model.
 */
using System.Collections.Generic;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.DialingRules.Filter;

namespace zalnomex.CallIt.Frontend.ViewModels.Configuration
{
    public class MsnsViewModel : ViewModelBase, IConfigurationViewModel
    {
        private readonly MsnConfigurationAdapter configurationAdapter;
        private List<MsnConfiguration> configurations;

        public MsnsViewModel(MsnConfigurationAdapter configurationAdapter)
        {
            this.configurationAdapter = configurationAdapter;
            // The list stays empty until the load finishes, so CanSave returns false in the
            // meantime.
            configurations = new List<MsnConfiguration>();
        }

        public List<MsnConfiguration> Configurations
        {
            get { return configurations; }
            set
            {
                if (value != configurations)
                {
                    configurations = value;
                    OnPropertyChanged("Configurations");
                }
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            // async
            var loadDeviceConfigOperation = PhoneManager.DoAsyncWithExceptionHandling(op => configurationAdapter.GetConfigurations());
            var completionHandle = loadDeviceConfigOperation.OnComplete(() =>
            {
                // Replaces the whole list, so bindings get a single Configurations change rather
                // than one change per item.
                Dispatcher.InvokeAsync(() => Configurations = loadDeviceConfigOperation.Result);
            });
        }

        public AsyncOperation Save()
        {
            return PhoneManager.DoAsyncWithExceptionHandling(op => { configurationAdapter.UpdateConfigurations(Configurations); })as AsyncOperation;
        }

        /// <summary>
        /// Returns true only for a non-null list with at least one entry: a null or empty list
        /// gives false, and a list of 2 gives true.
        /// </summary>
        public bool CanSave()
        {
            if(Configurations != null)
                return Configurations.Count > 0;
            return false;
        }

        public override void Dispose()
        {
            base.Dispose();
            configurationAdapter.Dispose();
        }

    }
}

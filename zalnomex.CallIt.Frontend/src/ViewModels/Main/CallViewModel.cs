using System.Linq;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Async;
using PhoneManager = zalnomex.CallIt.Frontend.Tools.PhoneManager;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    /// <summary>
    /// The call tab: dials the typed number through the device, hangs up, sends tones, internal calls,
    /// transfers and quick call forwards.
    /// </summary>
    public class CallViewModel : ViewModelBase
    {
        private readonly PhoneManager _phoneManager;
        private string _number;

        public CallViewModel(PhoneManager phoneManager)
        {
            _phoneManager = phoneManager;
        }

        public string Number
        {
            get { return _number; }
            set
            {
                if (value != _number)
                {
                    _number = value;
                    OnPropertyChanged("Number");
                }
            }
        }

        public bool IsCallActive
        {
            get { return IsActive(_phoneManager.PhoneStatus.Line1) || IsActive(_phoneManager.PhoneStatus.Line2); }
        }

        private static bool IsActive(LineStatus line)
        {
            return line != null && (line.State == LineState.Dialing || line.State == LineState.Connected || line.State == LineState.OnHold);
        }

        private static UserDevice DefaultDevice
        {
            get { return (UserDevice)ConfigurationManager.Current.GetSetting<DialSettings>().DefaultDevice; }
        }

        public override void Initialize()
        {
            _phoneManager.PropertyChanged += OnPhoneManagerPropertyChanged;
            base.Initialize();
        }

        public override void Dispose()
        {
            _phoneManager.PropertyChanged -= OnPhoneManagerPropertyChanged;
        }

        private void OnPhoneManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged("IsCallActive");
        }

        public void Focus()
        {
            NotifyView("focusTextBox");
        }

        public bool CanCall()
        {
            return !string.IsNullOrWhiteSpace(Number) && Tools.DialValidator.Current.IsValid(Number);
        }

        public AsyncOperation<Call> Call()
        {
            return _phoneManager.Call(Number, DefaultDevice, false, null, CallType.Voice);
        }

        public AsyncOperation Hangup()
        {
            return _phoneManager.Hangup();
        }

        public AsyncOperation Dial(string digits)
        {
            return _phoneManager.DialDTMF(digits);
        }

        private static string InternalNumber(DeviceType type)
        {
            DeviceInfo device = DeviceManager.Current.DeviceInfos.FirstOrDefault(d => d.Type == type);
            return ((int)(device != null ? device.UserDevice : UserDevice.None)).ToString();
        }

        public AsyncOperation<Call> CallInternal(DeviceType type)
        {
            return _phoneManager.Call(InternalNumber(type), DefaultDevice, false, null, CallType.Internal);
        }

        public AsyncOperation<Call> CallInternalAllDevices()
        {
            return _phoneManager.Call(((int)UserDevice.None).ToString(), DefaultDevice, false, null, CallType.Internal);
        }

        public AsyncOperation TransferCallInternal(DeviceType type)
        {
            return _phoneManager.TransferCallInternal(InternalNumber(type));
        }

        public AsyncOperation SetCallForwarding(string msnNumber, byte msnIndex, bool enable, QuickCallForwardMode mode, string destination)
        {
            return _phoneManager.SetCallForwarding(msnNumber, msnIndex, enable, (CallForwardMode)mode, destination);
        }
    }
}

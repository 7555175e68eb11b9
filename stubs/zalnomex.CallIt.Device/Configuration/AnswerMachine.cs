// Stands in for the phone device layer: the answering machines of the simulated device.
using System.Collections.Generic;
using System.Linq;

namespace zalnomex.CallIt.Device.Configuration.AnswerMachine {
    public enum Announcement { None, SystemAnnouncementActive, Package1, Package2, Package3, UseWav }

    public enum AnswerMachineMode { Disabled, Enabled, Timed }

    public class TimeControlSetting {
        public int StartHour { get; set; }
        public int StartMinute { get; set; }
        public Announcement Announcement { get; set; }
        public bool IsEnabled { get; set; }
    }

    public class AnswerMachineConfiguration {
        public AnswerMachineConfiguration() {
            TimeControlSettingMonday = new TimeControlSetting();
            TimeControlSettingTuesday = new TimeControlSetting();
            TimeControlSettingWednesday = new TimeControlSetting();
            TimeControlSettingThursday = new TimeControlSetting();
            TimeControlSettingFriday = new TimeControlSetting();
            TimeControlSettingSaturday = new TimeControlSetting();
            TimeControlSettingSunday = new TimeControlSetting();
        }
        public int Id { get; set; }
        public bool IsDisabled { get { return AnswerMachineMode == AnswerMachineMode.Disabled; } set { AnswerMachineMode = value ? AnswerMachineMode.Disabled : AnswerMachineMode.Enabled; } }
        public AnswerMachineMode AnswerMachineMode { get; set; }
        public Announcement Announcement { get; set; }
        public Announcement AnnouncementForEveryCall { get; set; }
        public Announcement AnnouncementForEveryCallForOutboundDirection { get; set; }
        public bool IsUsingAnnouncmentWhenToConnectToOperator { get; set; }
        public string WaitingForAnySpeechToGetSpeechAndConnectOrHangupAfterSileneceFileName { get; set; }
        public string WaitingForSpeechToConnectFileName { get; set; }
        public string NoAnyResultAnnouncementFileName { get; set; }
        public string NoOperatorAnnouncementFileName { get; set; }
        public TimeControlSetting TimeControlSettingMonday { get; set; }
        public TimeControlSetting TimeControlSettingTuesday { get; set; }
        public TimeControlSetting TimeControlSettingWednesday { get; set; }
        public TimeControlSetting TimeControlSettingThursday { get; set; }
        public TimeControlSetting TimeControlSettingFriday { get; set; }
        public TimeControlSetting TimeControlSettingSaturday { get; set; }
        public TimeControlSetting TimeControlSettingSunday { get; set; }
    }

    public static class AnswerMachineExtensions {
        public static void SetAnnouncementFileName(AnswerMachineConfiguration configuration, Announcement announcement) {
            configuration.Announcement = announcement;
        }
    }

    public class AnswerMachineConfigurations : ConfigurationList<AnswerMachineConfiguration> {
        public AnswerMachineConfigurations() { }
        public AnswerMachineConfigurations(IEnumerable<AnswerMachineConfiguration> items) : base(items) { }
    }

    public class AnswerMachineConfigurationAdapter : ConfigurationAdapterBase {
        public AnswerMachineConfigurationAdapter() { }
        public AnswerMachineConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }

        public AnswerMachineConfigurations ReadConfigurations() { return Read(Sections.AnswerMachines); }

        public void SaveConfigurations(AnswerMachineConfigurations configurations) { Write(Sections.AnswerMachines, configurations); }

        public void Enable(int id) { SetDisabled(id, false); }

        public void Disable(int id) { SetDisabled(id, true); }

        private static void SetDisabled(int id, bool disabled) {
            lock (DeviceStore.Sync) {
                var machines = DeviceStore.Get(Sections.AnswerMachines);
                foreach (var a in machines.Where(a => a.Id == id)) a.IsDisabled = disabled;
                DeviceStore.SetParameters(new[] { Sections.AnswerMachines.ToParameter(machines) });
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using Microsoft.Win32;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.ViewModels.Diagnostics
{
	/// <summary>
	/// Startet die Systemdiagnose und verwaltet die einzelnen Ergebnisse.
	/// </summary>
	public class SystemDiagnosticViewModel : ViewModelBase
	{
		public SystemDiagnosticViewModel()
		{

		}

		#region Properties

		/// <summary>
		/// Dienste für die Diagnose.
		/// </summary>
		public List<SystemDiagnostic> Diagnostics { get; set; }

		#endregion

		/// <summary>
		/// Starte die Diagnose in einem anderen Thread.
		/// </summary>
		public void StartDiagnostics()
		{
			LocString questionCaption = new LocString();
			questionCaption.SetGermanValue("ConfirmStartMessage");
			questionCaption.SetEnglish("ConfirmStartMessage");
			questionCaption.SetInvariant("ConfirmStartMessage");
			var question = (string)questionCaption;

			LocString warningCaption = new LocString();
			warningCaption.SetGermanValue("ConfirmStartWarningCaption");
			warningCaption.SetEnglish("ConfirmStartWarningCaption");
			warningCaption.SetInvariant("ConfirmStartWarningCaption");

            // Only OK starts the run; Cancel or closing the box returns before any check is reset.
            var result = ZalnomexMessageBox.Show(question, (string)warningCaption, MessageBoxButton.OKCancel, MessageBoxImage.Question);
            if (result != MessageBoxResult.OK)
            {
                return;
            }

			// Diagnose starten
			var queued = ThreadPool.QueueUserWorkItem(delegate(object obj)
			{
				// Alle Dienste zurücksetzen.
                foreach (var service in Diagnostics)
                {
                    // Every check, disabled ones included, is reset before any runs, so no result
                    // from an earlier run remains.
                    service.Reset();
                }

                // Aktivierte Dienste nacheinander ausführen.
                foreach (var service in Diagnostics.Where(d => d.IsEnabled))
                {
                    // Checks run one after another on a pool thread; the next starts only after
                    // Run returns.
                    service.Run();
                    // Command state is re-queried on the UI thread, and Invoke waits for it, so
                    // the buttons update after each check.
                    Application.Current.Dispatcher.Invoke(new Action(CommandManager.InvalidateRequerySuggested));
                }

                // Raised once more at the end, which also covers the case with no enabled check.
                Application.Current.Dispatcher.Invoke(new Action(CommandManager.InvalidateRequerySuggested));
            });
		}

		/// <summary>
		/// Prüft ob die Diagnose gestartet werden kann.
		/// </summary>
		public bool CanStartDiagnostics()
		{
			// False when no check is enabled; otherwise true only if no enabled check is running.
			return (Diagnostics.Any(d => d.IsEnabled) ? Diagnostics.Where(d => d.IsEnabled).All(d => d.IsRunning == false) : false);
		}

		/// <summary>
		/// Prüft ob die Ergebnisse gespeichert werden können.
		/// </summary>
		public bool CanSaveResults()
		{
			// Saving needs every enabled check finished, either completed or failed; with no
			// enabled check it is false.
			return (Diagnostics.Any(d => d.IsEnabled) ? Diagnostics.Where(d => d.IsEnabled).All(d => d.HasCompleted || d.HasError) : false);
		}

        public override void Initialize()
        {
            Diagnostics = new List<SystemDiagnostic> { new OperatingSystemDiagnostic(), new DeviceModelDiagnostic(), new DeviceConnectionTypeDiagnostic(), new DeviceConnectionDiagnostic(), new DeviceFirmwareDiagnostic() };
            Diagnostics.ForEach(d => d.IsEnabled = true);
            base.Initialize();
        }
	}
}

// Stands in for ManagedWinapi.Hotkey: registers a key combination while Enabled (one owner per combination); no key press reaches it here.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ManagedWinapi
{
    public class HotkeyAlreadyInUseException : Exception
    {
        public HotkeyAlreadyInUseException() : base("The hotkey is already registered.") { }
    }

    public class Hotkey : IDisposable
    {
        private static readonly Dictionary<string, Hotkey> Registered = new Dictionary<string, Hotkey>();
        private bool _alt, _control, _shift, _windows, _enabled;
        private Keys _keyCode;
        private string _registeredAs;

        public event EventHandler HotkeyPressed;

        public bool Alt { get { return _alt; } set { _alt = value; Update(); } }
        public bool Control { get { return _control; } set { _control = value; Update(); } }
        public bool Shift { get { return _shift; } set { _shift = value; Update(); } }
        public bool Windows { get { return _windows; } set { _windows = value; Update(); } }
        public Keys KeyCode { get { return _keyCode; } set { _keyCode = value; Update(); } }
        public bool Enabled { get { return _enabled; } set { _enabled = value; Update(); } }

        public void Dispose()
        {
            _enabled = false;
            Update();
        }

        private void Update()
        {
            lock (Registered)
            {
                if (_registeredAs != null)
                {
                    Registered.Remove(_registeredAs);
                    _registeredAs = null;
                }
                if (!_enabled)
                    return;
                var combination = string.Join("+", _alt, _control, _shift, _windows, _keyCode);
                if (Registered.ContainsKey(combination))
                {
                    _enabled = false;
                    throw new HotkeyAlreadyInUseException();
                }
                Registered[combination] = this;
                _registeredAs = combination;
            }
        }
    }
}

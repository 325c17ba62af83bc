using System;
using System.Windows.Input;

namespace OblaVik.Helpers
{
    /// <summary>
    /// A key pressed anywhere in Windows, as KeyboardListener reports it.
    /// </summary>
    public class RawKeyEventArgs : EventArgs
    {
        public RawKeyEventArgs(int virtualKeyCode)
        {
            VirtualKeyCode = virtualKeyCode;
            Key = KeyInterop.KeyFromVirtualKey(virtualKeyCode);
        }

        public int VirtualKeyCode { get; private set; }

        public Key Key { get; private set; }
    }
}

using Portals.Static;
using Portals.Win32.Enums;
using Portals.Win32.PInvoke;
using Portals.Win32.Structs;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Portals.Win32
{
    /// <summary>
    /// Arguments of GlobalEventHook.KeyboardPressed: the key (KeyboardData.VirtualCode) and
    /// whether it went down or up.
    /// </summary>
    public class GlobalKeyboardHookEventArgs : EventArgs
    {
        public GlobalEventHook.KeyboardState KeyboardState { get; private set; }

        public LowLevelKeyboardInputEvent KeyboardData { get; private set; }

        public GlobalKeyboardHookEventArgs(LowLevelKeyboardInputEvent keyboardData, GlobalEventHook.KeyboardState keyboardState)
        {
            KeyboardData = keyboardData;
            KeyboardState = keyboardState;
        }
    }

    /// <summary>
    /// A system-wide low-level keyboard (WH_KEYBOARD_LL) or mouse (WH_MOUSE_LL) hook. Create it on
    /// a thread that pumps messages (the UI thread): Windows calls the hook on that thread.
    /// </summary>
    public sealed class GlobalEventHook : IDisposable
    {
        public enum KeyboardState
        {
            KeyDown = 0x0100,
            KeyUp = 0x0101,
            SysKeyDown = 0x0104,
            SysKeyUp = 0x0105
        }

        public event EventHandler<GlobalKeyboardHookEventArgs> KeyboardPressed;

        /// <summary>
        /// Two left-button presses anywhere on screen within the system's double-click time and
        /// double-click rectangle.
        /// </summary>
        public event EventHandler MouseDblClick;

        private readonly HookType _hookType;
        /// <summary>
        /// Held in a field so the delegate handed to Windows is not collected while hooked.
        /// </summary>
        private readonly User32.HookProc _hookProc;
        private IntPtr _hookHandle;
        /// <summary>
        /// The installing thread's context. Events are posted to it so the hook returns at once:
        /// Windows silently removes a low-level hook that takes longer than LowLevelHooksTimeout.
        /// </summary>
        private readonly SynchronizationContext _context;

        private bool _hasLastClick = false;
        private uint _lastClickTime;
        private POINT _lastClickPoint;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        public GlobalEventHook(HookType hookType)
        {
            _hookType = hookType;
            _context = SynchronizationContext.Current;
            _hookProc = HookCallback;
            _hookHandle = User32.SetWindowsHookEx(hookType, _hookProc, GetModuleHandle(null), 0);
            if (_hookHandle == IntPtr.Zero)
            {
                Log.Error($"Failed to install {hookType} hook, error {Marshal.GetLastWin32Error()}");
            }
        }

        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                if (_hookType == HookType.WH_KEYBOARD_LL)
                {
                    var state = (KeyboardState)wParam.ToInt32();
                    if (Enum.IsDefined(typeof(KeyboardState), state))
                    {
                        var data = Marshal.PtrToStructure<LowLevelKeyboardInputEvent>(lParam);
                        var args = new GlobalKeyboardHookEventArgs(data, state);
                        Raise(() => KeyboardPressed?.Invoke(this, args));
                    }
                }
                else if (_hookType == HookType.WH_MOUSE_LL && wParam.ToInt32() == (int)User32.WindowsMessage.WM_LBUTTONDOWN)
                {
                    var data = Marshal.PtrToStructure<MSLLHOOKSTRUCT>(lParam);
                    if (IsDoubleClick(data))
                    {
                        // A third press starts a new pair instead of completing another one.
                        _hasLastClick = false;
                        Raise(() => MouseDblClick?.Invoke(this, EventArgs.Empty));
                    }
                    else
                    {
                        _hasLastClick = true;
                        _lastClickTime = data.time;
                        _lastClickPoint = data.pt;
                    }
                }
            }
            return User32.CallNextHookEx(_hookHandle, nCode, wParam, lParam);
        }

        /// <summary>
        /// The double-click rectangle (SM_CXDOUBLECLK x SM_CYDOUBLECLK) is centred on the first press.
        /// </summary>
        private bool IsDoubleClick(MSLLHOOKSTRUCT click)
        {
            if (!_hasLastClick)
            {
                return false;
            }
            // Unsigned subtraction stays right when the millisecond counter wraps.
            uint elapsed = unchecked(click.time - _lastClickTime);
            if (elapsed > User32.GetDoubleClickTime())
            {
                return false;
            }
            int halfWidth = User32.GetSystemMetrics(User32.SM_CXDOUBLECLK) / 2;
            int halfHeight = User32.GetSystemMetrics(User32.SM_CYDOUBLECLK) / 2;
            return Math.Abs(click.pt.X - _lastClickPoint.X) <= halfWidth
                && Math.Abs(click.pt.Y - _lastClickPoint.Y) <= halfHeight;
        }

        private void Raise(Action raise)
        {
            if (_context != null)
            {
                _context.Post(_ => raise(), null);
            }
            else
            {
                raise();
            }
        }

        public void Dispose()
        {
            if (_hookHandle != IntPtr.Zero)
            {
                User32.UnhookWindowsHookEx(_hookHandle);
                _hookHandle = IntPtr.Zero;
            }
        }
    }
}

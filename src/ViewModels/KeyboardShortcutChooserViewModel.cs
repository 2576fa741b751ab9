/*
 * A view model for a dialog that records a keyboard shortcut. Each key-down while Ctrl or Shift is
 * held rebuilds a display string and a list of virtual-key codes. Done is enabled only when a
 * letter, digit, space, numpad digit or function key completes the chord. Done passes the codes to
 * the callback given to the constructor and then calls CloseAction, which the view must assign
 * first.
 */
using Portals.Utils;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Keys = System.Windows.Forms.Keys;

namespace Portals.ViewModels
{
    public class KeyboardShortcutChooserViewModel : Bindable
    {
        private bool _doneEnabled;
        public bool DoneEnabled
        {
            get => _doneEnabled;
            set => SetProperty(ref _doneEnabled, value);
        }
  
        private string _textBoxText = "";
        public string TextBoxText
        {
            get => _textBoxText;
            set => SetProperty(ref _textBoxText, value);
        }

        private DelegateCommand _doneCommand;
        /// <summary>
        /// Holds codes in the order left Control, left Shift, then the main key. The same list
        /// instance is passed to OnDoneAction.
        /// </summary>
        private List<int> keyCodes = new List<int>();

        public DelegateCommand DoneCommand => _doneCommand ?? (_doneCommand = new DelegateCommand(ExecuteDoneCommand));

        private void ExecuteDoneCommand()
        {
            OnDoneAction.Invoke(keyCodes);
            CloseAction.Invoke();
        }

        public System.Action CloseAction;
        public System.Action<List<int>> OnDoneAction;

        public KeyboardShortcutChooserViewModel(System.Action<List<int>> onDoneAction)
        {
            OnDoneAction = onDoneAction;
        }

        private DelegateCommand<KeyEventArgs> _keyDownCommand;
        public DelegateCommand<KeyEventArgs> KeyDownCommand => _keyDownCommand ?? (_keyDownCommand = new DelegateCommand<KeyEventArgs>(ExecuteKeyDownCommand));

        private void ExecuteKeyDownCommand(KeyEventArgs args)
        {

            // Presses without Ctrl or Shift are ignored and leave the previous text and codes
            // unchanged.
            if ((System.Windows.Input.Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == ModifierKeys.None)
            {
                return;
            }

            // Each qualifying press starts over, so Ctrl alone shows "CTRL+" with Done disabled.
            DoneEnabled = false;
            keyCodes.Clear();
            string keyString = "";
    
            if (System.Windows.Input.Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                keyString += "CTRL+";
                keyCodes.Add((int)Keys.LControlKey);
            }
            if (System.Windows.Input.Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                keyString += "SHIFT+";
                keyCodes.Add((int)Keys.LShiftKey);
            }

            if (args.Key == Key.Space || (args.Key >= Key.D0 && args.Key <= Key.Z) || (args.Key >= Key.NumPad0 && args.Key <= Key.NumPad9) || (args.Key >= Key.F1 && args.Key <= Key.F24))
            {
   
                // The enum name is shown, so Ctrl+Shift+5 on the top row displays "CTRL+SHIFT+D5".
                keyString += args.Key.ToString();
                keyCodes.Add(KeyInterop.VirtualKeyFromKey(args.Key));

                DoneEnabled = true;
            }

             TextBoxText = keyString;

        }

    }
}

// Stand-in for Windows.Phone.UI.Input: the phone's back button, which the phone presses.
using System;

namespace Windows.Phone.UI.Input
{
    public static class HardwareButtons
    {
        public static event EventHandler<BackPressedEventArgs> BackPressed;

        /// <summary>
        /// Presses the back button; true when the app handled it.
        /// </summary>
        internal static bool PressBack()
        {
            var args = new BackPressedEventArgs();
            BackPressed?.Invoke(null, args);
            return args.Handled;
        }

        internal static void Reset()
        {
            BackPressed = null;
        }
    }

    public sealed class BackPressedEventArgs
    {
        public bool Handled { get; set; }
    }
}

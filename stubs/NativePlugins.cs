// Stand-in for the native dialog plug-in (VoxelBusters.NativePlugins): the alert is printed and stays open
// until the host presses its button.
using System;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static readonly NativeUI UI = new NativeUI();
    }

    public class NativeUI
    {
        string openButton;
        Action<string> onButtonPressed;

        public bool IsAlertOpen => onButtonPressed != null;

        public void ShowAlertDialogWithSingleButton(string title, string message, string button, Action<string> onCompletion)
        {
            UnityEngine.Debug.Log("ALERT " + title + " " + message + " [" + button + "]");
            openButton = button;
            onButtonPressed = onCompletion;
        }

        public void PressButton()
        {
            Action<string> callback = onButtonPressed;
            Close();
            callback(openButton);
        }

        internal void Close() => onButtonPressed = null;
    }
}

// Stands in for TheNextFlow's native popups: an alert dialog that waits for the host to press a button.
using System;

namespace TheNextFlow.UnityPlugins
{
    public static class MobileNativePopups
    {
        static Action onAcceptAction;
        static Action onCancelAction;

        public static bool IsOpen { get; private set; }
        public static string Title { get; private set; }
        public static string Message { get; private set; }
        public static string AcceptLabel { get; private set; }
        public static string CancelLabel { get; private set; }

        // A new dialog replaces one still open.
        public static void OpenAlertDialog(string title, string message, string accept, string cancel, Action onAccept, Action onCancel)
        {
            Title = title;
            Message = message;
            AcceptLabel = accept;
            CancelLabel = cancel;
            onAcceptAction = onAccept;
            onCancelAction = onCancel;
            IsOpen = true;
            UnityEngine.Debug.Log("[Device] Dialog \"" + title + "\": " + message + " [" + accept + "] [" + cancel + "]");
        }

        // Host hook: closes the dialog, then runs the pressed button's action.
        public static void PressButton(bool accept)
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("No dialog is open.");
            }
            Action action = accept ? onAcceptAction : onCancelAction;
            IsOpen = false;
            onAcceptAction = null;
            onCancelAction = null;
            action?.Invoke();
        }
    }
}

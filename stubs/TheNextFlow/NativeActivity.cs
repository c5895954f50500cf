// Stands in for TheNextFlow's Android plugin: runtime permissions, answered by the host.
using System;
using System.Collections.Generic;

namespace TheNextFlow.UnityPlugins
{
    public static class AndroidPermission
    {
        public const string WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";
    }

    public static class NativeActivity
    {
        public static event Action<string> OnPermissionGranted;
        public static event Action<string> OnPermissionDeniedOnce;
        public static event Action<string> OnPermissionDeniedForever;

        static readonly HashSet<string> permitted = new HashSet<string>();
        static readonly HashSet<string> deniedForever = new HashSet<string>();
        static readonly HashSet<string> pending = new HashSet<string>();

        public static bool IsPermitted(string permission)
        {
            return permitted.Contains(permission);
        }

        public static bool IsPending(string permission)
        {
            return pending.Contains(permission);
        }

        // As on the device: a permission already granted, or denied for good, is answered at once;
        // otherwise the system dialog stays open until the host answers.
        public static void RequestPremission(string permission)
        {
            if (permitted.Contains(permission))
            {
                OnPermissionGranted?.Invoke(permission);
            }
            else if (deniedForever.Contains(permission))
            {
                OnPermissionDeniedForever?.Invoke(permission);
            }
            else
            {
                pending.Add(permission);
                UnityEngine.Debug.Log("[Device] Permission request: " + permission);
            }
        }

        // Host hooks. Each marks the state; the event is raised only when a request was pending.
        public static void Grant(string permission)
        {
            permitted.Add(permission);
            deniedForever.Remove(permission);
            if (pending.Remove(permission))
            {
                OnPermissionGranted?.Invoke(permission);
            }
        }

        public static void DenyOnce(string permission)
        {
            permitted.Remove(permission);
            if (pending.Remove(permission))
            {
                OnPermissionDeniedOnce?.Invoke(permission);
            }
        }

        public static void DenyForever(string permission)
        {
            permitted.Remove(permission);
            deniedForever.Add(permission);
            if (pending.Remove(permission))
            {
                OnPermissionDeniedForever?.Invoke(permission);
            }
        }

        // Forgets every permission and pending request (the subscribers stay).
        public static void Reset()
        {
            permitted.Clear();
            deniedForever.Clear();
            pending.Clear();
        }
    }
}

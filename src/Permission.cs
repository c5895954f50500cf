/*
 * Shares the score, first asking for Android write-storage access when it is missing.
 * OpenPermissionPopup shows a localized dialog whose accept button requests access and whose other
 * button shares anyway. The native callbacks, hooked in Start and unhooked in OnDestroy, share
 * when access is granted or permanently denied, and reopen the dialog after a one-time denial.
 * Share reports an analytics event and hands off to SocialService.
 */
using System.Linq.Expressions;
using TheNextFlow.UnityPlugins;
using UnityEngine;


public class Permission : MonoBehaviour
{
    public static Permission Instance;

    private void Awake()
    {
        // Only the first instance is stored, but a later one stays alive and still hooks the
        // native callbacks in Start.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        NativeActivity.OnPermissionGranted += OnPermissionGranted;
        NativeActivity.OnPermissionDeniedOnce += OnPermissionDeniedOnce;
        NativeActivity.OnPermissionDeniedForever += OnPermissionDeniedForever;
    }

    void OnDestroy()
    {
        NativeActivity.OnPermissionGranted -= OnPermissionGranted;
        NativeActivity.OnPermissionDeniedOnce -= OnPermissionDeniedOnce;
        NativeActivity.OnPermissionDeniedForever -= OnPermissionDeniedForever;
    }

    public void OpenPermissionPopup()
    {
        if (!NativeActivity.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
        {
            MobileNativePopups.OpenAlertDialog(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.access_permission)),
                                               Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.needs_read_write)),
                                               Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.accept)),
                                               Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.share_anyway)),
                                               () => { AskWritePermission(); },
                                               () => { Share(); });
        }
        else
        {
            Share();
        }

    }

    public void AskWritePermission()
    {
        if (!NativeActivity.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
        {
            // The outcome arrives later through one of the three native callbacks, not as a return
            // value.
            NativeActivity.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE);
        }
        else
        {
            Share();
        }
    }


    void OnPermissionGranted(string permission)
    {
        Share();
    }

    void OnPermissionDeniedOnce(string permission)
    {
        // A one-time denial loops back to the dialog, which repeats until the user accepts, shares
        // anyway or denies for good.
        OpenPermissionPopup();
    }

    void OnPermissionDeniedForever(string permission)
    {
        Share();
    }

    public void Share()
    {
        com.ralvetro.services.Analytics.AnalyticsService.Report("Score_Shared");
        SocialService.Instance.Share(true, false);
    }

}

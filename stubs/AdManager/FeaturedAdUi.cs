// Stand-in for the ad SDK's featured (house) ad screen: it only counts and prints that it shows.
using UnityEngine;

public static class FeaturedAdUi
{
    // Host/test hook: how many times the house ad was shown.
    public static int ShowCount;

    public static void Show(int index, bool animate, float delay)
    {
        ShowCount++;
        Debug.Log("Ads: house ad " + index + " shown");
    }
}

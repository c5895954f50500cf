/*
 * Shows a "new update" popup once per app version and grants two character items along with it.
 * OpenPopUp runs 0.2 s after Start and is keyed in PlayerPrefs by Application.version. It fades in
 * a dark layer and a light image, then zooms the panel to 1.1 and back. ClosePopUp reverses this,
 * shrinking the panel to zero before hiding it. The static isOpen flag stays true from opening
 * until the close animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewUpdate : MonoBehaviour
{
    public static NewUpdate instance;

    public GameObject parent;
    public GameObject componets;
    public Image blackLayer;
    public Image light;

    public static bool isOpen;

    private void Awake()
    {
        instance = instance == null ? this : instance;
    }

    void Start()
    {
        Invoke("OpenPopUp", 0.2f);
    }

    void OpenPopUp()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a version never seen before shows the
        // popup. Storing 1 first keeps it from showing again for that version.
        if (GetInt(Application.version) == 0)
        {
            SetInt(Application.version, 1);
            NewUpdateGifts();
            isOpen = true;
            parent.SetActive(true);
            FadeTo(blackLayer, blackLayer.color, new Color(blackLayer.color.r, blackLayer.color.g, blackLayer.color.b, .85f), 0.3f);
            FadeTo(light, light.color, new Color(light.color.r, light.color.g, light.color.b, .65f), 0.3f);
            Zoom(componets, new Vector3(1.1f, 1.1f, 1.1f), 0.4f, () => {
                Zoom(componets, PV.V_1_1_1, 0.5f);
            });
            
        }
    }

    public void ClosePopUp()
    {
        FadeTo(blackLayer, blackLayer.color, new Color(blackLayer.color.r, blackLayer.color.g, blackLayer.color.b, .0f), 0.5f);
        FadeTo(light, light.color, new Color(light.color.r, light.color.g, light.color.b, .0f), 0.5f);
        Zoom(componets, new Vector3(1.1f, 1.1f, 1f), 0.1f, () => {
            Zoom(componets, Vector3.zero, 0.6f, () => {
                parent.SetActive(false);
                isOpen = false;
            });

        });
    }

    private static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    private static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    void Zoom(GameObject obj, Vector3 target, float time, System.Action callback = null)
    {
        StartCoroutine(Zooming(obj, target, time, callback));
    }

    IEnumerator Zooming(GameObject obj, Vector3 target, float time, System.Action callback = null)
    {
        float t = 0;
        while (t <= time)
        {
            float percentage = t / time;
            // This lerps from the current scale rather than the starting one, so each frame covers
            // a growing share of the remaining distance and the motion eases out. The snap after
            // the loop then lands exactly on the target.
            obj.transform.localScale = Vector3.Lerp(obj.transform.localScale, target, percentage);
            yield return null;
            t += Time.deltaTime;
        }
        obj.transform.localScale = target;
        if (callback != null)
        {
            callback();
        }
    }

    public void FadeTo(Image image, Color start, Color end, float time, System.Action Callback = null)
    {
        // The coroutine runs on the static instance, so the fade belongs to that object whichever
        // NewUpdate calls it.
        instance.StartCoroutine(FadingTo(image, start, end, time, Callback));
    }

    IEnumerator FadingTo(Image image, Color start, Color end, float time, System.Action Callback = null)
    {
        float t = 0f;
        while (t <= time)
        {
            float percentage = t / time;
            image.color = Color.Lerp(start, end, percentage);
            yield return null;
            t += Time.deltaTime;
        }
        image.color = end;

        if (Callback != null)
        {
            Callback();
        }
    }

    void NewUpdateGifts()
    {
        IStore.Give("char38", 1);
        IStore.Give("char39", 1);
        PlayerPrefs.SetString("p_LastPlayer", "char39");
    }
}

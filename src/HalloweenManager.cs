/*
 * Swaps platform, obstacle and camera background between themed and normal looks.
 * SetHalloweenTheme writes textures into shared materials and sets the camera colour and sprite.
 * ResetToPreviousTheme restores the platform texture by matching PurchaseManager.LastPlatFormName
 * against the names of the platforms array, using the first entry when the name is empty, then
 * restores the day or night background from GlobalData.isDay.
 */
using UnityEngine;
using com.ralvetro.commerce.CyravanStore;
using UnityEngine.UI;

public class HalloweenManager : MonoBehaviour 
{
	//Singleton instance
	public static HalloweenManager instance;

	//All the Platform's material
	[SerializeField] Texture normalTex;
	[SerializeField] Texture halloweenTex;
	/// <summary>
	/// Materials are shared assets, so a texture set here changes every renderer that uses them.
	/// </summary>
	[SerializeField] Material platformMaterial;
	[SerializeField] Texture platformHalloweenTex;
	Texture platformPreviousTex;
	[SerializeField] GameObject halloweenPlatForm;

	[SerializeField] Material obstacleMaterial;
	[SerializeField] SpriteRenderer cameraBg;

	[SerializeField] Color halloweenBgColor;
	[SerializeField] Color dayBgColor;
	[SerializeField] Color nightBgColor;
	[SerializeField] Sprite dayBg;
	[SerializeField] Sprite nightBg;
	[SerializeField] Sprite halloweenBg;

	[SerializeField] GameObject[] platforms;


	//Member variables
	public static bool isHalloweenRevival = false;

	void Awake()
	{
		// Keeps the first instance; later ones do not replace it.
		instance = instance == null ? this : instance;
	}

	public void SetHalloweenTheme()
	{
		platformMaterial.SetTexture ("_MainTex", halloweenPlatForm.GetComponent<PlayerInfo> ().platformTexture);
		obstacleMaterial.mainTexture = halloweenTex;
		Camera.main.backgroundColor = halloweenBgColor;
		cameraBg.sprite = halloweenBg;
	}

	public void ResetToPreviousTheme()
	{
		string platformName = PurchaseManager.LastPlatFormName;

		if (platformName == string.Empty) 
		{
			platformMaterial.SetTexture ("_MainTex", platforms[0].GetComponent<PlayerInfo> ().platformTexture);
		} 
		else 
		{
			// A name matching no entry leaves the current platform texture in place; with
			// duplicate names the last match wins.
			foreach (GameObject platform in platforms) 
			{
				if (platform.name == platformName) {
					platformMaterial.SetTexture ("_MainTex", platform.GetComponent<PlayerInfo> ().platformTexture);
				}
			}
		}

		obstacleMaterial.mainTexture = normalTex;
		Camera.main.backgroundColor = GlobalData.isDay ? dayBgColor : nightBgColor;
		cameraBg.sprite = GlobalData.isDay ? dayBg : nightBg;
	}

}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Kept across scenes: the characters and platforms of the store, which of them is selected, and
/// the coin counters. An item's GameObject name is its store id.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
	const string KEY_LAST_PLAYER = "p_LastPlayer";
	const string KEY_LAST_PLATFORM = "p_LastPlatform";

	public static PurchaseManager Instance;
	public GameObject[] characters;
	public Text UIBalance;
	public GameObject removeAdButton;

	public static string LastPlatFormName
	{
		get { return PlayerPrefs.GetString(KEY_LAST_PLATFORM); }
		set { PlayerPrefs.SetString(KEY_LAST_PLATFORM, value); }
	}

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	void OnEnable()
	{
		GameManager.OnGameStart += PutSelectedCharacterOnPlayer;
	}

	void OnDisable()
	{
		GameManager.OnGameStart -= PutSelectedCharacterOnPlayer;
	}

	/// <summary>
	/// The purchase page's balance and remove-ad button are found by name in each loaded scene.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		GameObject balance = GameObject.Find("UIPurchaseBalance");
		UIBalance = balance != null ? balance.GetComponent<Text>() : null;
		removeAdButton = GameObject.Find("RemoveAdButton");
		UpdateBalance();
		AdExpert.CheckToRemoveAd();

		if (level == (int)Navigation.LEVEL.GAMEPLAY)
		{
			PutSelectedCharacterOnPlayer();
		}
		if (PurchasePageToggleImage.instance != null)
		{
			PurchasePageToggleImage.instance.ChangeBallSprite(Picture(SelectedCharacterName()));
			PurchasePageToggleImage.instance.ChangePlatformSprite(Picture(LastPlatFormName == string.Empty ? IStoreIDS.PLATFORM_1 : LastPlatFormName));
		}
	}

	static string SelectedCharacterName()
	{
		return PlayerPrefs.GetString(KEY_LAST_PLAYER, IStoreIDS.CHARACTER_1);
	}

	static Sprite Picture(string id)
	{
		return GameObject.Find(id).GetComponent<PlayerInfo>().characterImage.sprite;
	}

	/// <summary>
	/// The selected character's mesh and material go on the ball, with the ball's render queue.
	/// </summary>
	void PutSelectedCharacterOnPlayer()
	{
		GameObject character = System.Array.Find(characters, c => c.name == SelectedCharacterName());
		Player.Instance.meshFilter.sharedMesh = character.GetComponent<MeshFilter>().sharedMesh;
		Player.Instance.meshRenderer.sharedMaterial = character.GetComponent<MeshRenderer>().sharedMaterial;
		Player.Instance.meshRenderer.sharedMaterial.renderQueue = Player.Instance.renderQueue;
	}

	public bool IsCharactersAvailable()
	{
		return GetLockedCharacters().Count > 0;
	}

	public GameObject UnlockRandomCharacter()
	{
		List<GameObject> locked = GetLockedCharacters();
		GameObject character = locked[Random.Range(0, locked.Count)];
		IStore.Buy(character.name);
		return character;
	}

	List<GameObject> GetLockedCharacters()
	{
		List<GameObject> locked = new List<GameObject>();
		foreach (GameObject character in characters)
		{
			if (!IStore.IsPurchased(character.name))
			{
				locked.Add(character);
			}
		}
		return locked;
	}

	/// <summary>
	/// Called by the purchase page's item buttons: an owned item is selected, another is bought.
	/// </summary>
	public void SelectItem(GameObject item)
	{
		if (!IStore.IsPurchased(item.name))
		{
			IStore.Buy(item.name);
			return;
		}

		Sprite sprite = item.GetComponent<PlayerInfo>().characterImage.sprite;
		if (item.name.StartsWith("platform"))
		{
			LastPlatFormName = item.name;
			PurchasePageToggleImage.instance.ChangePlatformSprite(sprite);
		}
		else
		{
			PlayerPrefs.SetString(KEY_LAST_PLAYER, item.name);
			PutSelectedCharacterOnPlayer();
			PurchasePageToggleImage.instance.ChangeBallSprite(sprite);
		}
	}

	public void UpdateBalance()
	{
		string balance = IStore.GetBalance(IStoreIDS.VIRTUAL_CURRENCY).ToString();
		if (ContextMenu.Instance != null)
		{
			ContextMenu.Instance.UIRubyBalance.text = balance;
		}
		if (UIBalance != null)
		{
			UIBalance.text = balance;
		}
	}

	public void CheckToHideRemoveAd()
	{
		if (removeAdButton != null)
		{
			removeAdButton.SetActive(false);
		}
	}
}

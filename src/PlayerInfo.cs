using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Looks of one store item: the picture of a character and the texture of a platform.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
	public Image characterImage;
	public Texture platformTexture;
}

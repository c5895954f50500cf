using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Kept across scenes: colour and sprite fades, and the runner of TransformService's coroutines.
/// </summary>
public class Helper : MonoBehaviour
{
	public static Helper instance;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public void FadeTo(SpriteRenderer sprite, Color start, Color end, float time, Action callback = null)
	{
		StartCoroutine(Fading(c => sprite.color = c, start, end, time, callback));
	}

	public void FadeTo(Camera camera, Color start, Color end, float time, Action callback = null)
	{
		StartCoroutine(Fading(c => camera.backgroundColor = c, start, end, time, callback));
	}

	/// <summary>
	/// Fades the image out over half the time, swaps the sprite, then fades it back in.
	/// </summary>
	public void FadeTo(Image image, Sprite from, Sprite to, float time, Action callback = null)
	{
		Color shown = image.color;
		Color hidden = new Color(shown.r, shown.g, shown.b, 0);
		image.sprite = from;
		StartCoroutine(Fading(c => image.color = c, shown, hidden, time / 2, () =>
		{
			image.sprite = to;
			StartCoroutine(Fading(c => image.color = c, hidden, shown, time / 2, callback));
		}));
	}

	IEnumerator Fading(Action<Color> apply, Color start, Color end, float time, Action callback)
	{
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			apply(Color.Lerp(start, end, t / time));
			yield return null;
		}
		apply(end);
		if (callback != null)
		{
			callback();
		}
	}
}

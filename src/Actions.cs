/*
 * Coroutines to be started with StartCoroutine: each captures its starting value once, lerps by
 * elapsed time over time as Time.deltaTime accumulates, and then assigns the exact target, so the
 * final value is reached even when the last frame overshoots. With a time of zero or less the loop
 * never runs and the target is set at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coroutines for StartCoroutine: each eases one value to its target over the given time.
/// </summary>
public static class Actions
{
	public static IEnumerator FadeTo(Image image, float alpha, float time)
	{
		Color start = image.color;
		Color end = new Color(start.r, start.g, start.b, alpha);
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			image.color = Color.Lerp(start, end, t / time);
			yield return null;
		}
		image.color = end;
	}

	public static IEnumerator MoveTo(GameObject target, Vector2 position, float time)
	{
		Vector3 start = target.transform.localPosition;
		// Only x and y move; the starting z is kept.
		Vector3 end = new Vector3(position.x, position.y, start.z);
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			target.transform.localPosition = Vector3.Lerp(start, end, t / time);
			yield return null;
		}
		target.transform.localPosition = end;
	}

	public static IEnumerator ChangeColor(GameObject target, Color color, float time)
	{
		// Throws on the first read if target has no SpriteRenderer.
		SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
		Color start = sprite.color;
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			sprite.color = Color.Lerp(start, color, t / time);
			yield return null;
		}
		sprite.color = color;
	}
}

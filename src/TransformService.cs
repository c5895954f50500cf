/*
 * Animates a transform's local position, scale or rotation, or the alpha of an Image or a particle
 * system's start color. Each animation steps from the value read at call time to the target over
 * the given seconds. All of them share Run, which starts Running on Helper.instance; Delay instead
 * runs on the MonoBehaviour passed in. A new call does not stop an earlier one on the same target,
 * so both keep writing to it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Timed moves, zooms, rotations and fades run as coroutines on the kept Helper; each calls back
/// with true when done. Time is scaled, so a pause freezes them.
/// </summary>
public static class TransformService
{
	public static void Move(Transform target, Vector3 position, float time, Action<bool> callback = null)
	{
		Vector3 start = target.localPosition;
		Run(time, p => target.localPosition = Vector3.Lerp(start, position, p), callback);
	}

	public static void Zoom(Transform target, Vector3 scale, float time, Action<bool> callback = null)
	{
		Vector3 start = target.localScale;
		Run(time, p => target.localScale = Vector3.Lerp(start, scale, p), callback);
	}

	public static void Rotate(Transform target, Quaternion rotation, float time, Action<bool> callback = null)
	{
		Quaternion start = target.localRotation;
		Run(time, p => target.localRotation = Quaternion.Slerp(start, rotation, p), callback);
	}

	public static void Fade(Image image, float alpha, float time, Action<bool> callback = null)
	{
		Color start = image.color;
		Color end = new Color(start.r, start.g, start.b, alpha);
		Run(time, p => image.color = Color.Lerp(start, end, p), callback);
	}

	public static void Fade(ParticleSystem particle, float alpha, float time, Action<bool> callback = null)
	{
		Color start = particle.startColor;
		Color end = new Color(start.r, start.g, start.b, alpha);
		Run(time, p => particle.startColor = Color.Lerp(start, end, p), callback);
	}

	public static void Delay(MonoBehaviour mono, float seconds, Action<bool> callback)
	{
		mono.StartCoroutine(Delaying(seconds, callback));
	}

	static IEnumerator Delaying(float seconds, Action<bool> callback)
	{
		yield return new WaitForSeconds(seconds);
		callback(true);
	}

	static void Run(float time, Action<float> step, Action<bool> callback)
	{
		Helper.instance.StartCoroutine(Running(time, step, callback));
	}

	static IEnumerator Running(float time, Action<float> step, Action<bool> callback)
	{
		// Calls step with the elapsed fraction, then forces 1 so the target ends exactly on the
		// end value. With time 0 or less, only step(1) runs. For example, time 0.5 with 0.2 s
		// frames steps 0, 0.4, 0.8 and then 1.
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			step(t / time);
			yield return null;
		}
		step(1);
		if (callback != null)
		{
			callback(true);
		}
	}
}

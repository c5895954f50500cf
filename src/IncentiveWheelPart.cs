/*
 * Holds a wheel segment's payout, rest color and renderer for IncentiveWheel.
 */
using UnityEngine;

public class IncentiveWheelPart : MonoBehaviour {

	public float value;
	public Color color;
	public SpriteRenderer sprite;
}

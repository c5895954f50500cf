/*
 * Raises the player's forward and turning speeds as the score reaches thresholds. GamePlay calls
 * UpdateDifficulty every frame during play; when the score equals a table key it records a new
 * target and the player's current value, and every call eases the player toward the targets.
 * SaveDifficulty keeps the targets in statics at game over, and SetLastDifficulty restores them
 * before a revival so both speeds resume at the saved level.
 */
using UnityEngine;
using System.Collections.Generic;

public class Difficulty : MonoBehaviour 
{
	private float currentForwardSpeed;
	private float targetForwardSpeed;
	/// <summary>
	/// Static, so the value outlives this component, such as across a scene reload between game
	/// over and revival.
	/// </summary>
	private static float lastForwardSpeed;
	private float currentInverseRotationSpeed;
	private float targetInverseRotationSpeed;
	private static float lastInverseRotationSpeed;

	/// <summary>
	/// Keys are exact scores, not ranges: at score 60 the target becomes 28 and stays there until
	/// score 70.
	/// </summary>
	public Dictionary<int, float> playerForwardSpeeds = new Dictionary<int, float>()
	{
		{0,25f},
		{25,26f},
		{50,27f},
		{60,28f},
		{70,30f},
		{100,31f},
		{110,32f},
		{120,35f}
	};

	public Dictionary<int, float> playerInverseRotationSpeeds = new Dictionary<int, float>()
	{
		{0,3.5f},
		{25,3.55f},
		{50,3.6f},
		{60,3.7f},
		{70,3.8f},
		{100,3.9f},
		{110,4.1f},
		{120,4.2f}
	};

	public void UpdateDifficulty()
	{
		// Only an exact match changes the target; a score that jumps past a key without landing on
		// it keeps the previous target.
		if (playerForwardSpeeds.ContainsKey (ScoreManager.score)) 
		{
			targetForwardSpeed = playerForwardSpeeds [ScoreManager.score];
			// Re-reading the player's speed makes the easing start from where the player actually
			// is.
			currentForwardSpeed = GamePlay.current.player.forwardSpeed;
		}

		if (playerForwardSpeeds.ContainsKey (ScoreManager.score)) 
		{
			targetInverseRotationSpeed = playerInverseRotationSpeeds [ScoreManager.score];
			currentInverseRotationSpeed = GamePlay.current.player.inverseRotationSpeed;
		}
		// Eases by deltaTime/0.2 each frame, e.g. 0.016/0.2 = 0.08 of the gap at 60 fps, from the
		// value the frame before reached.
		GamePlay.current.player.forwardSpeed = currentForwardSpeed = Mathf.Lerp (
													currentForwardSpeed, 
													targetForwardSpeed, 
													Time.deltaTime/0.2f);
		GamePlay.current.player.inverseRotationSpeed = currentInverseRotationSpeed = Mathf.Lerp (
														currentInverseRotationSpeed, 
														targetInverseRotationSpeed, 
														Time.deltaTime/0.2f);
	}

	public void SaveDifficulty()
	{
		lastForwardSpeed = targetForwardSpeed;
		lastInverseRotationSpeed = targetInverseRotationSpeed;
	}

	public void SetLastDifficulty()
	{
		currentForwardSpeed = lastForwardSpeed;
		currentInverseRotationSpeed = lastInverseRotationSpeed;
		targetForwardSpeed = lastForwardSpeed;
		targetInverseRotationSpeed = lastInverseRotationSpeed;
	}
}

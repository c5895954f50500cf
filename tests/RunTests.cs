using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
	[Fact]
	public void PlayRunsTheBallAndTheScoreGrows()
	{
		Buttons.Play();
		Host.Run(2f);

		Assert.True(GlobalData.isInGamePlay);
		Assert.False(ContextMenu.Instance.menu.activeSelf);
		Assert.True(ScoreManager.score > 0);
		Assert.True(PlatformManager.instance.activePlatformObstacleSets.Count > 0);
	}
}

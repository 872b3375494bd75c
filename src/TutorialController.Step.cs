using UnityEngine;

public partial class TutorialController
{
	TutorialInfo shownTutorial;

	/// <summary>
	/// Once the step loop has shown a new step: plays its animation, fills the palette for a
	/// launch, and drops its row if it has one, taking input only when it has no row to wait for.
	/// </summary>
	void LateUpdate()
	{
		if (!isTutorial || currentTutorial == shownTutorial)
			return;

		shownTutorial = currentTutorial;
		tutorialAnimation.PlayAnimation(currentTutorial.animationName);
		if (currentTutorial.canLaunch)
			inGameController.SetTileTutorialColor();
		if (currentTutorial.isDropTile)
			puzzleGenerator.GenerateOneRow(currentTutorial.customTileColor);
		isReady = !currentTutorial.isDropTile;
	}
}

/*
 * Footer buttons, each fading to one named scene through SceneChange.FadeInOut.
 */
using UnityEngine;

public class HouseFooter : MonoBehaviour
{
	public void ClickStudio()
	{
		SceneChange.FadeInOut("Studio", true);
	}

	public void ClickContest()
	{
		SceneChange.FadeInOut("ContestSelect", true);
	}

	public void ClickPuzzleStageSelect()
	{
		SceneChange.FadeInOut("PuzzleSelect", true);
	}
}

/*
 * Fills one button that jumps to a block of 50 puzzle stages. It shows the first stage number and
 * the stars earned in the block out of 3 per stage, and is enabled only when that first stage has
 * been reached.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;

public class PuzzleSelectJumpNode : MonoBehaviour 
{
	[SerializeField]
	PuzzleSelectManager puzzleSelectManager;
	[SerializeField]
	Image frameImage;
	[SerializeField]
	Text stageText;
	[SerializeField]
	Text starText;
	[SerializeField]
	Button button;

	int stageIndex;
	int stageId;

	public void Initialize(int stageIndex, int dispStage)
	{
		this.stageIndex = stageIndex;
		frameImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("stageicon_" + (stageIndex % PuzzleSelectStageNode.StageIconImageNum).ToString());
		// Blocks are numbered from 1. Block 3 covers stages 101 to 150, and the last stage is cut
		// down to the stage total, so with 120 stages block 3 covers 101 to 120 and offers 60
		// stars.
		stageId = (stageIndex - 1) * 50 + 1;
		stageText.text = stageId.ToString();
		var end = stageIndex * 50;
		var total = WorldManager.GetStageTotal();
		if(end > total)
			end = total;

		//---------------------------------------------------------
		// スター
		//---------------------------------------------------------
		var star = 0;
		for(int i = 0, max = end - stageId + 1; i < max; i ++)
		{
			star += SaveData.Instance.GetPuzzleRank(stageId + i);
		}
		starText.text = star.ToString() + "/" + ((end - stageId + 1) * 3).ToString();

		button.interactable = (stageId <= dispStage);
	}

	public void Click()
	{
		puzzleSelectManager.ClickJumpNode(stageId, stageIndex);
	}
}

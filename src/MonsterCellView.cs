/*
 * A scroller cell that shows a MonsterCellData's info text in its Text field.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class MonsterCellView : EnhancedScrollerCellView
{
	public UnityEngine.UI.Text InfoText;

	public void SetData(MonsterCellData data)
	{
		InfoText.text = data.Info;
	}
}

/*
 * Holds the info text that a MonsterCellView displays in one scroller cell.
 */
using UnityEngine;

public class MonsterCellData {

	public string Info;
}

/*
 * Holds bonus stage settings as a creatable asset. GameManager's getBonusStageInfo returns the
 * first entry.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelBonusMode",menuName = "MyObjects/LevelBonusMode")]
public class LevelBonusMode : ScriptableObject {
   public List<BonusStageInfo> levels;
}

[System.Serializable]
public class BonusStageInfo {
	public List<int> diamondIndexes;

	public int ballCount;

	public int movementSpeed;

	public MovementType movementType;
}

/*
 * Asset holding an editable StageInfo list, created from the MyObjects menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CustomStages", menuName = "MyObjects/CustomStages")]
public class CustomStages : ScriptableObject {

	public List<StageInfo> stages;
}

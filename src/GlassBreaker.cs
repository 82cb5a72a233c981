/*
 * Plays a glass-break effect at a hit circle. startBreaking positions the effect, picks a material
 * by level mode, shows one of two random piece sets, and plays sound and vibration. reset restores
 * the piece positions recorded by the last startBreaking and hides both sets.
 */
using UnityEngine;

public class GlassBreaker : MonoBehaviour {
	public GameObject part1;
	public GameObject part2;

	private Vector3 initialPos1;
	private Vector3 initialPos2;

	public void startBreaking(Blocks blocks, Ball ball) {
		if (blocks != null) {
			// Placed 0.5 beyond the block's explosion point. With no blocks, the position is left
			// unchanged.
			transform.position = new Vector3(blocks.transform.position.x, blocks.transform.position.y, blocks.blockController.explosionPosition.position.z+0.4f+0.1f);
		}
		transform.localEulerAngles = Vector3.zero;
		initialPos1 = part1.transform.localPosition;
		initialPos2 = part2.transform.localPosition;

		Material material = null;
		if (GameManager.instance.isInBonusMode()) {
			if (GameManager.instance.getCurrentBlockController() != null) {
				material = GameManager.instance.getCurrentBlockController().bonusCircle.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial;
			}
		}
		else if(GameManager.instance.isInMapMode()) {
			if (GameManager.instance.getCurrentBlockController() != null) {
				material = GameManager.instance.getCurrentBlockController().mapLevelMaterial;
			}
		}
		else if (blocks != null) {
			// Outside bonus and map levels, the material alternates with the parity of the
			// remaining life. With no blocks, or in bonus or map mode with no current controller,
			// material stays null.
			material =
				blocks.remainingLife % 2 == 0 ? ColorManager.instance.getIcMaterial() : ColorManager.instance.getIc2Material();
		}
		
		part1.SetActive(false);
		part2.SetActive(false);
		// The integer Random.Range excludes its upper bound, so this is 1 or 2 and exactly one
		// piece set is shown.
		int rn = Random.Range(1, 3);
		if (rn == 1) {
			foreach (Transform go in part1.transform) {
				go.gameObject.SetActive(true);
				go.GetComponent<MeshRenderer>().material = material;
			}

			part1.SetActive(true);
		}
		else if(rn == 2) {
			foreach (Transform go in part2.transform) {
				go.gameObject.SetActive(true);
				go.GetComponent<MeshRenderer>().material = material;
			}

			part2.SetActive(true);
		}
		
		SoundManager.instance.playSound();
		VibrationManager.instance.doVibrate();
	}
	
	/// <summary>
	/// Re-enables every piece so the next break starts whole, while both parent sets stay hidden.
	/// </summary>
	public void reset() {
		part1.transform.localPosition = initialPos1;
		part2.transform.localPosition = initialPos2;

		foreach (Transform go in part1.transform) {
			go.gameObject.SetActive(true);
		}
		foreach (Transform go in part2.transform) {
			go.gameObject.SetActive(true);
		}
		
		part1.SetActive(false);
		part2.SetActive(false);
	}
}

using UnityEngine;

/// <summary>
/// One selectable character under the Player; each call records the state and plays the clip of
/// the same name (idle, fire, fly) on its Animation.
/// </summary>
public class CharacterOption : MonoBehaviour {
	public Animation characterAnimation;
	public CharacterAnimState animState;

	public void PlayIdleAnim() {
		playAnim(CharacterAnimState.idle);
	}

	public void PlayFireAnim() {
		playAnim(CharacterAnimState.fire);
	}

	public void PlayFlyAnim() {
		playAnim(CharacterAnimState.fly);
	}

	private void playAnim(CharacterAnimState state) {
		animState = state;
		characterAnimation.Play(state.ToString());
	}
}

using DG.Tweening;
using UnityEngine;

/// <summary>
/// Flies a coin from a hit diamond to the gold counter, then hides it.
/// </summary>
public class CoinCollectAnimationController : MonoBehaviour {
	public static CoinCollectAnimationController instance;

	public Transform coin;
	public Transform goldCounter;
	public float flyTime = 0.5f;

	private void Awake() {
		instance = this;
	}

	public void PlayCoinCollectAnim(GameObject diamond) {
		coin.DOKill();
		coin.position = diamond.transform.position;
		coin.gameObject.SetActive(true);
		coin.DOMove(goldCounter.position, flyTime).OnComplete(() => {
			coin.gameObject.SetActive(false);
		});
	}
}

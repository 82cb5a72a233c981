/*
 * Shows a timed loading screen. One coroutine steps the dots over 2.5 seconds, tells GameManager
 * that loading is done, fades the panel and destroys it. A second coroutine shows a row of circles
 * one after another. They share isLoadingFinished: the text coroutine sets it to stop the circles,
 * which also stop on their own after one pass.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class LoadingPanel : MonoBehaviour
{
    public Image bgColor;
    public TextMeshProUGUI loadingText;
    public GameObject loadingBlock;

    bool isLoadingFinished;
    public GameObject loadingPanelAnimationAllContainer;

    public List<Image> circleList;
    /// <summary>
    /// Public, so the pass starts at the inspector value; it is reset to 0 when the pass ends.
    /// </summary>
    public int circleIndex;

    void Start()
    {
        // Started by name, so this string must match the method's name.
        StartCoroutine("animation");
        StartCoroutine(animateLoadingText());
    }

    IEnumerator animateLoadingText()
    {
        loadingText.text = "Loading.";
        yield return new WaitForSeconds(1f);
        loadingText.text = "Loading..";
        yield return new WaitForSeconds(1f);
        loadingText.text = "Loading...";
        yield return new WaitForSeconds(0.5f);
        loadingBlock.SetActive(false);
        isLoadingFinished = true;
        loadingPanelAnimationAllContainer.SetActive(false);
        // GameManager is told before the fade, so play can begin while the panel is still fading
        // out.
        GameManager.instance.loadingFinnished();
        bgColor.DOFade(0f, 0.3f);
        // Only the text fade's completion destroys the panel; both fades take 0.3 s, so they end
        // together.
        loadingText.DOFade(0f, 0.3f).OnComplete(() =>
        {
            Destroy(this.gameObject);
        });
    }

    IEnumerator animation()
    {
        loadingPanelAnimationAllContainer.SetActive(true);
        while (!isLoadingFinished)
        {
            // Each step takes 25/60 s, about 0.42 s. With four circles starting at 0, the pass
            // ends on the fourth tick, about 1.67 s in, before the text finishes.
            yield return new WaitForSeconds(25f / 60f);
            circleList[circleIndex % circleList.Count].enabled = false;
            if (circleIndex == circleList.Count - 1)
            {
                isLoadingFinished = true;
                circleIndex = 0;
                break;
            }
            else
            {
                circleIndex++;
                // Each newly shown circle starts tilted 30 degrees and turns back to 0 over 0.35
                // s, a little less than one step.
                circleList[circleIndex % circleList.Count].transform.localEulerAngles = new Vector3(0, 0, 30);
                circleList[circleIndex % circleList.Count].transform.DOLocalRotate(Vector3.zero, 0.35f);
                circleList[circleIndex % circleList.Count].enabled = true;
            }
        }
    }

}

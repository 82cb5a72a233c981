/*
 * Drives the _FillAmount float on this object's shared material, either rising from 0 to 1 over a
 * set duration or counting down from a given value to 0. StartFill and startDeFill start the
 * animation, Update advances it each frame until it ends and clears isFillActive, and Reset, run
 * on Awake and on each enable, stops it and zeroes the fill. All writes go through SetFillAmount.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class TimeFillForOuterObstacles : MonoBehaviour
{
    private float fillDuration;
    private float remainingFillDuration;
    private Renderer objectRenderer;
    private bool isFillActive;
    private float fillStartTime;
    /// <summary>
    /// Chooses the Update branch: timed rise when true, countdown when false.
    /// </summary>
    private bool isFillingUp = true;
    private bool transformPropertiesCopied;
    private float currentFillAmount;

    private void Awake()
    {
        Reset();
    }

    private void CopyTransformProperties()
    {

        transformPropertiesCopied = true;
        objectRenderer = this.GetComponent<Renderer>();
    }

    private void OnEnable()
    {
        Reset();
    }

    private void Update()
    {
        if (!isFillActive) return;

        if (isFillingUp)
        {
            // Elapsed time over duration, capped at 1; 0.5 s into a 2 s fill gives 0.25.
            var fill = (Time.time - fillStartTime) / fillDuration;
            fill = Mathf.Min(fill, 1f);

            SetFillAmount(fill);

            // The cap makes this exact equality reachable on the first frame past the duration.
            if (fill == 1f)
                isFillActive = false;
        }
        else
        {
            // The remaining seconds themselves become the fill, so starting at 0.6 reaches 0 after
            // about 0.6 s.
            remainingFillDuration -= Time.deltaTime;
            SetFillAmount(remainingFillDuration);

            // Snaps to exactly 0 when the countdown overshoots below zero.
            if (remainingFillDuration <= 0f)
            {
                remainingFillDuration = 0f;
                SetFillAmount(0f);
                isFillActive = false;
            }
        }
    }

    private void SetFillAmount(float amount)
    {
        currentFillAmount = amount;

        // Fetches the renderer lazily in case a write comes before it was cached.
        if (objectRenderer == null)
            objectRenderer = GetComponent<Renderer>();

        objectRenderer.sharedMaterial.SetFloat("_FillAmount", currentFillAmount);
    }

    /// <summary>
    /// makes the shader move from 0 to 1 in fillDuration seconds
    /// </summary>
    /// <param name="fillDuration">seconds until the fill is complete</param>
    public void StartFill(float fillDuration)
    {
        this.fillDuration = fillDuration;
        isFillActive = true;
        isFillingUp = true;
        fillStartTime = Time.time;
        SetFillAmount(0f);
    }

    /// <summary>
    /// counts the shader fill down from remainingFillDuration to 0
    /// </summary>
    /// <param name="remainingFillDuration">starting fill value, decreased by elapsed seconds</param>
    public void startDeFill(float remainingFillDuration)
    {
        this.remainingFillDuration = remainingFillDuration;
        isFillActive = true;
        isFillingUp = false;
        
    }

    public void Reset()
    {
        if (!transformPropertiesCopied)
        {
            CopyTransformProperties();
        }

        isFillActive = false;
        remainingFillDuration = 0f;
        SetFillAmount(0f);
    }
}

/*
 * Animates a _FillAmount shader value from 0 to 1 over FillDuration seconds to paint one part,
 * then swaps in a final material. StartFill optionally plays a sound and vibration, records the
 * index and material and starts the timed fill that Update advances. When the fill reaches 1,
 * changeImitate runs 0.45 s later and applies the given material in map mode, or else one of two
 * ColorManager materials chosen by index parity. Reset, also triggered by releasing Backspace,
 * restores the saved local position and scale and gives the renderer a fresh material copy.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class TimeFillTrigger : MonoBehaviour
{
    public float FillDuration = 0.3f;

    private Renderer objectRenderer;

    private bool isFillActive = false;
    private float fillStartTime;
    private GameObject imitateGo;
    private Material material;
    private int index;

    Vector3 startPos;
    Vector3 startScale;
    /// <summary>
    /// Set by the first CopyTransformProperties, so the start position and scale are recorded only
    /// once.
    /// </summary>
    bool transformPropertiesCopied = false;
    private float currentFillAmount;

    private void Awake()
    {

    }

    private void CopyTransformProperties()
    {
        transformPropertiesCopied = true;
        startPos = this.transform.localPosition;
        startScale = this.transform.localScale;
        objectRenderer = this.GetComponent<Renderer>();

        if (objectRenderer != null) {
            // A copy of the material is assigned, so _FillAmount changes here leave other objects
            // using the original untouched.
            objectRenderer.sharedMaterial = new Material(objectRenderer.sharedMaterial);
        }
    }

    private void OnEnable()
    {
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Backspace))
            Reset();

        if (!isFillActive) return;
        // With the default 0.3 s, 0.15 s after StartFill the fill is 0.5; the cap holds it at 1
        // afterwards.
        var fill = (Time.time - fillStartTime) / FillDuration;
        fill = Mathf.Min(fill, 1f);
        
        SetFillAmount(fill);

        if (fill == 1f)
        {
            isFillActive = false;

            if (imitateGo != null)
            {
                // Invoke finds the method by name, so renaming changeImitate breaks this call
                // without a compile error.
                Invoke("changeImitate", 0.45f);
            }
        }
    }

    void changeImitate()
    {

        if (GameManager.instance.isInMapMode())
        {
            GetComponent<MeshRenderer>().sharedMaterial = material;
        }
        else
        {
            // Even indices get the first ColorManager material and odd ones the second; index 4
            // gets the first, index 7 the second.
            if (index % 2 == 0)
            {
                objectRenderer.material = ColorManager.instance.getImitatoric1Material();
            }
            else
            {
                objectRenderer.material = ColorManager.instance.getImitatoric2Material();
            }
        }

    }

    public bool isPartPainted()
    {

        // True once the fill has reached 1, through a finished StartFill or through
        // fillCompletely.
        return currentFillAmount >= 1f;
    }

    private void SetFillAmount(float amount)
    {
        currentFillAmount = amount;

        // When no renderer is cached yet, this fetches it and copies its material, just as
        // CopyTransformProperties does.
        if (objectRenderer == null) {
            objectRenderer = GetComponent<Renderer>();

            if (objectRenderer != null) {
                objectRenderer.sharedMaterial = new Material(objectRenderer.sharedMaterial);
            }
        }

        objectRenderer.sharedMaterial.SetFloat("_FillAmount", currentFillAmount);
    }
    /// <summary>
    /// started filling process 
    /// </summary>
    public void StartFill(int index, Material material, GameObject imitateGo = null,bool vibrate = true)
    {

        if (vibrate) {
            SoundManager.instance.playSound();
            VibrationManager.instance.doVibrate();
        }

        this.imitateGo = this.gameObject;
        this.index = index;
        this.material = material;



        isFillActive = true;
        fillStartTime = Time.time;
        SetFillAmount(0f);
    }

    public void Reset()
    {
        if (!transformPropertiesCopied) {
            CopyTransformProperties();
        }

        // Each Reset copies whatever material is assigned now, including one set by changeImitate.
        objectRenderer = this.GetComponent<Renderer>();
        if (objectRenderer != null) {
            objectRenderer.sharedMaterial = new Material(objectRenderer.sharedMaterial);
        }
        isFillActive = false;
        SetFillAmount(0f);
        this.transform.localPosition = startPos;
        this.transform.localScale = startScale;
    }

    public void fillCompletely()
    {
        isFillActive = false;

        // Jumps straight to full with no sound, vibration or delayed material swap.
        SetFillAmount(1);
    }
}

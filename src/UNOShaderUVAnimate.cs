using UnityEngine;

/// <summary>
/// Scrolls texture offsets and rotates UVs for material slot matId, using the animate entries in
/// compUNOShaderHelper.
/// </summary>
public class UNOShaderUVAnimate : MonoBehaviour
{
    public UNOShaderHelper compUNOShaderHelper; // We need the driver class to get shader properties.
    public int matId;

    void Start()
    {
        // Start seeds UVOffset from the material's current offset, so scrolling continues from
        // where the material already sits.
        if (this.GetComponent<Renderer>().sharedMaterials[matId] != null) //Check that there actually IS a material to manipulate.
        {
            for (int i = 0; i < compUNOShaderHelper.materialsList[matId].animate.Count; i++) //Iterate through each animated property we want to drive over time in the shader.
            {
                if (compUNOShaderHelper.materialsList[matId].animate[i].AnimateUV == UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Scroll && this.GetComponent<Renderer>().sharedMaterials[matId].HasProperty(compUNOShaderHelper.materialsList[matId].animate[i].propertyName)) //Check we're not trying to manipulate a property that is missing or incorrectly named.
                {
                    compUNOShaderHelper.materialsList[matId].animate[i].UVOffset = this.GetComponent<Renderer>().sharedMaterials[matId].GetTextureOffset(compUNOShaderHelper.materialsList[matId].animate[i].propertyName);
                }
            }
        }
    }

    void Update()
    {
    }

    void LateUpdate()
    {
        if (this.GetComponent<Renderer>().sharedMaterials[matId] != null) //Check that there actually IS a material to manipulate.
        {
            for (int i = 0; i < compUNOShaderHelper.materialsList[matId].animate.Count; i++) //Iterate through each animated property we want to drive over time in the shader.
            {
                if (compUNOShaderHelper.materialsList[matId].animate[i].AnimateUV == UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Scroll && this.GetComponent<Renderer>().sharedMaterials[matId].HasProperty(compUNOShaderHelper.materialsList[matId].animate[i].propertyName)) //Check we're not trying to manipulate a property that is missing or incorrectly named.
                {
                    // The offset grows by ScrollSpeed per second, e.g. a speed of (0.5, 0) moves
                    // half a texture width each second.
                    compUNOShaderHelper.materialsList[matId].animate[i].UVOffset = compUNOShaderHelper.materialsList[matId].animate[i].UVOffset + ( compUNOShaderHelper.materialsList[matId].animate[i].ScrollSpeed * Time.deltaTime ); //How much should we increment or decrement each toggle on the shaders animated properties over time.                    
                    if (compUNOShaderHelper.materialsList[matId].animate[i].instantiate) //Should we instantiate the material, or change the main material?
                    {
                        // Renderer.materials hands back per-renderer instances, so only this
                        // object changes; sharedMaterials below changes every user of the
                        // material.
                        this.GetComponent<Renderer>().materials[matId].SetTextureOffset(compUNOShaderHelper.materialsList[matId].animate[i].propertyName, compUNOShaderHelper.materialsList[matId].animate[i].UVOffset);
                    }
                    else //Save the change to the main material.
                    {
                        this.GetComponent<Renderer>().sharedMaterials[matId].SetTextureOffset(compUNOShaderHelper.materialsList[matId].animate[i].propertyName, compUNOShaderHelper.materialsList[matId].animate[i].UVOffset);
                    }
                }
                if (compUNOShaderHelper.materialsList[matId].animate[i].AnimateUV == UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Rotate) //Check if this if for rotating animated UV properties.
                {
                    float toRotate = compUNOShaderHelper.materialsList[matId].animate[i].RotateSpeed * Time.deltaTime;
                    // Translating by minus the pivot, rotating, then translating back makes the
                    // UVs turn about RotatePivot rather than the origin.
                    Matrix4x4 translation = Matrix4x4.TRS(-compUNOShaderHelper.materialsList[matId].animate[i].RotatePivot, Quaternion.identity, Vector3.one);
                    // UVRotate keeps the running angle in degrees, so a RotateSpeed of 90 turns
                    // the UVs a quarter turn each second.
                    Matrix4x4 rotation = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, compUNOShaderHelper.materialsList[matId].animate[i].UVRotate += toRotate), Vector3.one);
                    Matrix4x4 invTranslation = Matrix4x4.TRS(compUNOShaderHelper.materialsList[matId].animate[i].RotatePivot, Quaternion.identity, Vector3.one);
                    if (compUNOShaderHelper.materialsList[matId].animate[i].instantiate) //Should we instantiate the material, or change the main material?
                    {
                        // Multiplication order matters: the rightmost matrix, the translation to
                        // the pivot, is applied first.
                        this.GetComponent<Renderer>().materials[matId].SetMatrix(compUNOShaderHelper.materialsList[matId].animate[i].matrix, invTranslation * rotation * translation);
                    }
                    else //Save the change to the main material.
                    {
                        this.GetComponent<Renderer>().sharedMaterials[matId].SetMatrix(compUNOShaderHelper.materialsList[matId].animate[i].matrix, invTranslation * rotation * translation);
                    }
                }
            }
        }
    }
}

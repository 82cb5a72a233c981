using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dirty marking below is skipped, so no mesh or material rebuild is ever queued for this Graphic.
/// </summary>
public class NonDrawingGraphic : Graphic
{
    public override void SetMaterialDirty()
    {
        return;
    }
    public override void SetVerticesDirty()
    {
        return;
    }

    /// Probably not necessary since the chain of calls `Rebuild()`->`UpdateGeometry()`->`DoMeshGeneration()`->`OnPopulateMesh()` won't happen; so here really just as a fail-safe.
    protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
}

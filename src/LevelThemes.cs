/*
 * Serializable data for level themes: CommonThemeMeta holds the background colours, road material
 * and ball colour list shared by every theme, and the normal, map and bonus variants add their own
 * materials or textures on top.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NormalLevelThemeMeta : CommonThemeMeta {
    public Material obstacleMaterial;
    public Material ic1Material;
    public Material ic2Material;
    public Material paintIc1Material;
    public Material paintIc2Material;
    public Material paintObstacleMaterial;
    public BackgroundMeta paintBackgroundMeta;
}

[System.Serializable]
public class MapLevelThemeMeta : CommonThemeMeta {
    public Texture levelTexture;
    public Material obstacleMaterial;
}

[System.Serializable]
public class BonusLevelThemeMeta : CommonThemeMeta {
    public Texture bonusLevelTexture;
    public Texture grayScaleTexture;
}

[System.Serializable]
public class CommonThemeMeta {
    public BackgroundMeta backgroundMeta;
    public Material roadMaterial;
    public List<Color> ballColorList;
}

[System.Serializable]
public class BackgroundMeta {
    public Color gradientTopColor;
    public Color gradientBottomColor;
    /// <summary>
    /// These Y values default to 5 and -5 unless other values are serialized.
    /// </summary>
    public int topLineY = 5;
    public int bottomLineY = -5;
}

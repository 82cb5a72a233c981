using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the materials, colours and textures of the current level from the level themes; a
/// level's theme is the list entry at GameManager's exact index for its kind, wrapped by the
/// list's size. The tester's custom theme and background win while they are switched on.
/// </summary>
public class ColorManager : MonoBehaviour {
	public static ColorManager instance;

	public List<NormalLevelThemeMeta> normalLevelThemes;
	public List<MapLevelThemeMeta>    mapLevelThemes;
	public List<BonusLevelThemeMeta>  bonusLevelThemes;

	public Material     ortaMaterial;
	public Material     backgroundMaterial;
	public MeshRenderer roadRenderer;
	public List<GameObject> uiGameObjectListToBeOpenAndClose;

	private void Awake() {
		instance = this;
	}

	private NormalLevelThemeMeta getNormalTheme() {
		return normalLevelThemes[wrapIndex(GameManager.instance.getNormalLevelExactIndex(), normalLevelThemes.Count)];
	}

	private MapLevelThemeMeta getMapTheme() {
		return mapLevelThemes[wrapIndex(GameManager.instance.getInMapModeExactIndex(), mapLevelThemes.Count)];
	}

	private BonusLevelThemeMeta getBonusTheme() {
		return bonusLevelThemes[wrapIndex(GameManager.instance.getBonusExactIndex(), bonusLevelThemes.Count)];
	}

	private CommonThemeMeta getLevelTheme() {
		if (GameManager.instance.isInBonusMode()) {
			return getBonusTheme();
		}
		if (GameManager.instance.isInMapMode()) {
			return getMapTheme();
		}
		return getNormalTheme();
	}

	// The exact indexes are negative before the first bonus or map level, so they wrap from the end.
	private int wrapIndex(int index, int count) {
		return ((index % count) + count) % count;
	}

	private bool isUsingCustomTheme() {
		return SettingsManager.instance != null && SettingsManager.instance.isUsingCustomTheme;
	}

	public Material getIcMaterial() {
		if (isUsingCustomTheme()) {
			return SettingsManager.instance.customIcMaterial;
		}
		return GameManager.PaintMode ? getNormalTheme().paintIc1Material : getNormalTheme().ic1Material;
	}

	public Material getIc2Material() {
		if (isUsingCustomTheme()) {
			return SettingsManager.instance.customIc2Material;
		}
		return GameManager.PaintMode ? getNormalTheme().paintIc2Material : getNormalTheme().ic2Material;
	}

	public Material getDisMaterial() {
		if (isUsingCustomTheme()) {
			return SettingsManager.instance.customDisMaterial;
		}
		if (GameManager.instance.isInMapMode()) {
			return getMapTheme().obstacleMaterial;
		}
		return GameManager.PaintMode ? getNormalTheme().paintObstacleMaterial : getNormalTheme().obstacleMaterial;
	}

	public Material getOrtaMaterial() {
		if (isUsingCustomTheme()) {
			return SettingsManager.instance.customOrtaMaterial;
		}
		return ortaMaterial;
	}

	public Material getImitatoric1Material() {
		return getNormalTheme().ic1Material;
	}

	public Material getImitatoric2Material() {
		return getNormalTheme().ic2Material;
	}

	public Color getBallColorForBonusLevel() {
		List<Color> colors = getBonusTheme().ballColorList;
		return colors[Random.Range(0, colors.Count)];
	}

	public Color getBallColorForMapLevel() {
		List<Color> colors = getMapTheme().ballColorList;
		return colors[Random.Range(0, colors.Count)];
	}

	public Texture getTextureOfBonusLevel() {
		return getBonusTheme().bonusLevelTexture;
	}

	public Texture getTextureOfMapLevel() {
		return getMapTheme().levelTexture;
	}

	public void arrangeBackgroundForLevel() {
		Color topColor;
		Color bottomColor;
		if (SettingsManager.instance != null && SettingsManager.instance.isUsingCustomBg) {
			topColor = SettingsManager.instance.backGroundGradientTopColor;
			bottomColor = SettingsManager.instance.backGroundGradientBottomColor;
		}
		else {
			CommonThemeMeta theme = getLevelTheme();
			BackgroundMeta backgroundMeta = theme.backgroundMeta;
			if (GameManager.PaintMode && theme is NormalLevelThemeMeta) {
				backgroundMeta = ((NormalLevelThemeMeta) theme).paintBackgroundMeta;
			}
			topColor = backgroundMeta.gradientTopColor;
			bottomColor = backgroundMeta.gradientBottomColor;
		}
		backgroundMaterial.SetColor("_GradientTopColor", topColor);
		backgroundMaterial.SetColor("_GradientBottomColor", bottomColor);
	}

	/// <summary>
	/// The road shows the shop's selected road, or the level theme's road when that has none; the
	/// tester's road toggle shows or hides it.
	/// </summary>
	public void changeRoadForLevel() {
		Material roadMaterial = MarketManager.instance.getLastSelectedRoadMaterial();
		if (roadMaterial == null) {
			roadMaterial = getLevelTheme().roadMaterial;
		}
		changeRoad(roadMaterial);
		if (SettingsManager.instance != null) {
			roadRenderer.gameObject.SetActive(SettingsManager.instance.toggleForDisplayRoad.isOn);
		}
	}

	public void changeRoad(Material material) {
		roadRenderer.material = material;
	}
}

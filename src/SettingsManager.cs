/*
 * Runs an in-game settings canvas whose tabbed panels tune the camera, colours, materials, level
 * and display options, writing results straight into Player, GameManager, ColorManager and other
 * singletons. Tab choice goes through activeTabIndex and arrangeTabs, which resets every tab and
 * then highlights one. Camera values live in three private floats kept in step with the input
 * fields and with Player's camera container, on typed edits and while Update sees hold flags.
 * Colour editing pairs a dropdown index with a ColorPicker: currentSelectionChanged loads a colour
 * into the picker, and colorChangedForCurrentSelection writes it back.
 */
using UnityEngine;
using UnityEngine.UI ;

public class SettingsManager : MonoBehaviour {

	public Button colorTabButton ;
	public Button cameraTabButton ;
	public Button generalTabButton ;
	public Button general2TabButton;

	public GameObject colorPanel ;
	public GameObject cameraPanel ;
	public GameObject generalPanel;
	public GameObject general2Panel ;

	//these are for camera settings
	public InputField cameraYPositionInputField ;
	public InputField cameraZPositionInputField ;
	public InputField cameraDirectionInputField ;

	private float cameraYPosition ;
	private float cameraZPosition ;
	private float cameraDirection ;

	/// <summary>
	/// Only 0, 4, 5 and 6 match a panel in arrangeTabs; the default 0 opens the colour tab.
	/// </summary>
	private int activeTabIndex ;

	/// <summary>
	/// Mirrors useCustomCameraToggle and decides whether the camera tab shows its inner panel.
	/// </summary>
	private bool useCustomCamera ;
	public Toggle useCustomCameraToggle ;
	public GameObject cameraInnerPanel ;

	public ColorPicker colorPicker ;
	public Dropdown dropDownMaterial ;

	/// <summary>
	/// Set by customBgToggled; when true, dropdown entries 6 and 7 write picker colours into the
	/// background gradient fields.
	/// </summary>
	[HideInInspector]
	public bool isUsingCustomBg ;

	/// <summary>
	/// Set by customThemeToggled; when true, dropdown entries 0 to 5 write picker colours into the
	/// four custom materials.
	/// </summary>
	[HideInInspector]
	public bool isUsingCustomTheme;

	public Material customIcMaterial ;
	public Material customIc2Material ;
	public Material customDisMaterial ;
	public Material customOrtaMaterial; 

	public Toggle customThemeToggle ;
	public Toggle customBgToggle;

	public GameObject settingsCanvas;

	public Toggle endlessLevelToggle;

	/// <summary>
	/// Camera container Z minus player Z; recomputed while the Z hold flags move the camera and set
	/// to 0 when the custom camera is turned off.
	/// </summary>
	[HideInInspector]
	public float cameraPlayerZDistance;

	public Toggle toggleForDisplayObstacles;
	public Toggle toggleForDisplayHalka;
	public Toggle toggleForDisplayWholeCyclinder;
	public Toggle toggleForDisplayRoad;
	public Toggle toggleForDisplayChar;
	public Toggle toggleForDisplayUI;


	public static SettingsManager instance;

	void Awake () {

		instance = this;
		
	}

	void Start () {
		
		arrangeTabs();
		// The starting offset is taken only when a camera container is assigned; otherwise the
		// field keeps 0.
		if(Player.instance.cameraContainer != null){
			cameraPlayerZDistance = Player.instance.cameraContainer.position.z - Player.instance.transform.position.z;
		}	
	}

	/// <summary>
	/// The material dropdown shows only while a custom theme or background is on, and the tabs are
	/// re-laid out on each open so the camera fields reload the container's current values.
	/// </summary>
	public void showSettingsCanvas(){

		if(isUsingCustomTheme || isUsingCustomBg){
			dropDownMaterial.gameObject.SetActive(true);
		}
		else{
			dropDownMaterial.gameObject.SetActive(false);
		}
		settingsCanvas.SetActive(true);
		arrangeTabs();
	}

	public void arrangeTabs(){

		// Every button and panel is reset first, so afterwards exactly one tab is highlighted, or
		// none if the index matches no case.
		colorTabButton.image.color = Color.white ;
		cameraTabButton.image.color = Color.white ;
		generalTabButton.image.color = Color.white ;
		general2TabButton.image.color = Color.white;

		colorPanel.SetActive(false) ;
		cameraPanel.SetActive(false) ;
		generalPanel.SetActive(false) ;
		general2Panel.SetActive(false) ;

		switch (activeTabIndex){
			case 0 :
				colorTabButton.image.color = Color.yellow ;
				colorPanel.SetActive(true) ;
			break ;
			case 4 :
				cameraTabButton.image.color = Color.yellow ;
				cameraPanel.SetActive(true) ;

				// Y and Z are read in world space but the pitch from local Euler angles, matching
				// how cameraValueChangedFromInputField writes them back.
				cameraYPosition = Player.instance.cameraContainer.position.y ;
				cameraZPosition = Player.instance.cameraContainer.position.z ;
				cameraDirection = Player.instance.cameraContainer.localEulerAngles.x ;

				cameraYPositionInputField.text = cameraYPosition.ToString("0.00") ;
				cameraZPositionInputField.text = cameraZPosition.ToString("0.00") ;
				cameraDirectionInputField.text = cameraDirection.ToString("0.00") ;

				cameraInnerPanel.SetActive(useCustomCamera);
			break ;
			case 5 :
				generalTabButton.image.color = Color.yellow ;
				generalPanel.SetActive(true) ;
			break ;
			case 6 :
				general2TabButton.image.color = Color.yellow ;
				general2Panel.SetActive(true) ;
			break ;
		}


	}//arrange tabs

	/// <summary>
	/// Each field is parsed, rewritten with two decimals and parsed again, so the stored float
	/// equals the shown text: 1.237 becomes "1.24" and then 1.24. float.Parse throws a
	/// FormatException if a field holds text that is not a number.
	/// </summary>
	public void cameraValueChangedFromInputField(){
		cameraYPosition = float.Parse(cameraYPositionInputField.text);
		cameraZPosition = float.Parse(cameraZPositionInputField.text);
		cameraDirection = float.Parse(cameraDirectionInputField.text);

		cameraYPositionInputField.text = cameraYPosition.ToString("0.00") ;
		cameraZPositionInputField.text = cameraZPosition.ToString("0.00") ;
		cameraDirectionInputField.text = cameraDirection.ToString("0.00") ;

		cameraYPosition = float.Parse(cameraYPositionInputField.text);
		cameraZPosition = float.Parse(cameraZPositionInputField.text);
		cameraDirection = float.Parse(cameraDirectionInputField.text);

		// Only Y and Z change in world space; X position and the Y and Z rotation angles are
		// carried over from the container.
		Player.instance.cameraContainer.position = new Vector3(Player.instance.cameraContainer.position.x, cameraYPosition, cameraZPosition);
		Player.instance.cameraContainer.localEulerAngles = new Vector3(cameraDirection,Player.instance.cameraContainer.localEulerAngles.y,Player.instance.cameraContainer.localEulerAngles.z);
	}

	/// <summary>
	/// Hold flags set by the start methods and cleared by the stop methods; Update applies every
	/// set flag once per frame.
	/// </summary>
	bool increaseCameraYPos ;
	bool decreaseCameraYPos ;

	bool increaseCameraZPos ;
	bool decreaseCameraZPos ;

	bool increaseCameraDirection ;
	bool decreaseCameraDirection ;
	/// <summary>
	/// Position moves 2 units per second and pitch 20 degrees per second, scaled by Time.deltaTime,
	/// so at 0.02 s per frame Y climbs 0.04 and pitch 0.4 degrees. If both flags of a pair are set,
	/// their changes cancel.
	/// </summary>
	void Update () {

		if(increaseCameraYPos){
			cameraYPosition += 2 * Time.deltaTime ;
			cameraYPositionInputField.text = cameraYPosition.ToString("0.00") ;
			Player.instance.cameraContainer.position = new Vector3(Player.instance.cameraContainer.position.x, cameraYPosition, cameraZPosition);
		}
		if(decreaseCameraYPos){
			cameraYPosition -= 2 * Time.deltaTime ;
			cameraYPositionInputField.text = cameraYPosition.ToString("0.00") ;
			Player.instance.cameraContainer.position = new Vector3(Player.instance.cameraContainer.position.x, cameraYPosition, cameraZPosition);
		}

		if(increaseCameraZPos){
			cameraZPosition += 2 * Time.deltaTime ;
			cameraZPositionInputField.text = cameraZPosition.ToString("0.00") ;
			Player.instance.cameraContainer.position = new Vector3(Player.instance.cameraContainer.position.x, cameraYPosition, cameraZPosition);
		
			// Keeps the stored camera-to-player Z offset matching the new camera position.
			cameraPlayerZDistance = Player.instance.cameraContainer.position.z - Player.instance.transform.position.z;
		}
		if(decreaseCameraZPos){
			cameraZPosition -= 2 * Time.deltaTime ;
			cameraZPositionInputField.text = cameraZPosition.ToString("0.00") ;
			Player.instance.cameraContainer.position = new Vector3(Player.instance.cameraContainer.position.x, cameraYPosition, cameraZPosition);
		
			cameraPlayerZDistance = Player.instance.cameraContainer.position.z - Player.instance.transform.position.z;
		}

		if(increaseCameraDirection){
			cameraDirection += 20 * Time.deltaTime ;
			cameraDirectionInputField.text = cameraDirection.ToString("0.00") ;
			// The world rotation is built from pitch alone, so the Y and Z angles become 0,
			// whereas the typed path keeps the local Y and Z angles.
			Player.instance.cameraContainer.rotation = Quaternion.Euler(cameraDirection,0,0);
		}
		if(decreaseCameraDirection){
			cameraDirection -= 20 * Time.deltaTime ;
			cameraDirectionInputField.text = cameraDirection.ToString("0.00") ;
			Player.instance.cameraContainer.rotation = Quaternion.Euler(cameraDirection,0,0);
		}
	}

	public void startIncreaseCameraYPos () {
		increaseCameraYPos = true ;
	}

	public void stopIncreaseCameraYPos () {
		increaseCameraYPos = false ;
	}

	public void startDecreaseCameraYPos () {
		decreaseCameraYPos = true ;
	}

	public void stopDecreaseCameraYPos () {
		decreaseCameraYPos = false ;
	}
//Z
	public void startIncreaseCameraZPos () {
		increaseCameraZPos = true ;
	}

	public void stopIncreaseCameraZPos () {
		increaseCameraZPos = false ;
	}

	public void startDecreaseCameraZPos () {
		decreaseCameraZPos = true ;
	}

	public void stopDecreaseCameraZPos () {
		decreaseCameraZPos = false ;
	}
//DIRECTION
	public void startIncreaseCameraDirection () {
		increaseCameraDirection = true ;
	}

	public void stopIncreaseCameraDirection () {
		increaseCameraDirection = false ;
	}

	public void startDecreaseCameraDirection () {
		decreaseCameraDirection = true ;
	}

	public void stopDecreaseCameraDirection () {
		decreaseCameraDirection = false ;
	}

	/// <summary>
	/// Tab buttons pass their index; arrangeTabs decides which values open a panel.
	/// </summary>
	public void tabClicked (int tabIndex) {
		activeTabIndex = tabIndex;
		arrangeTabs();
	}

	/// <summary>
	/// Turning the custom camera off zeroes the stored offset and moves the camera container onto
	/// the player's position; turning it on jumps to the camera tab so the fields reload from the
	/// container.
	/// </summary>
	public void useCustomCameraToggled() {

		useCustomCamera = useCustomCameraToggle.isOn;
		cameraInnerPanel.SetActive(useCustomCamera);
		if(!useCustomCamera){
			cameraPlayerZDistance = 0;
			Player.instance.cameraContainer.position = Player.instance.transform.position;
		}
		else{
			activeTabIndex = 4;
			arrangeTabs();
		}
	}

	//level dropdown change
	public Dropdown dropdownForLevelType;

	/// <summary>
	/// Any change of the level-type dropdown restarts the level through GameManager.
	/// </summary>
	public void levelSelectionIndexChanged () {
		GameManager.instance.restartLevelClicked();
	}

	/// <summary>
	/// Copied from toggleLeaveGlassesBroken, like isShootingWithCurve from its toggle, only inside
	/// toggleStateChangedInGeneralSettings.
	/// </summary>
	public bool isLeavingGlassBroken = false ;
	public Toggle toggleForBoost;
	public Toggle toggleLeaveGlassesBroken;
	public Toggle toggleShootWithCurve ;
	public Toggle toggleCoveringObstacles;

	public Slider sliderCyclinderThickness;
	public Slider sliderPlayerYPos;
	public bool isShootingWithCurve = true;

	/// <summary>
	/// Applies the whole general tab at once: the booster flag goes into Values and shows or hides
	/// the power GUI, PerfectManager resets when boosting is on, both behaviour flags are copied,
	/// cylinder thickness is re-applied and the level restarts.
	/// </summary>
	public void toggleStateChangedInGeneralSettings() {

		Values.BOOSTER_ACTIVE_STATUS =toggleForBoost.isOn ;
		PerfectManager.instance.powerOnGUIShowingTransform.gameObject.SetActive(Values.BOOSTER_ACTIVE_STATUS);
		if(Values.BOOSTER_ACTIVE_STATUS){
			PerfectManager.instance.reset();
		}
		isLeavingGlassBroken = toggleLeaveGlassesBroken.isOn;
		isShootingWithCurve = toggleShootWithCurve.isOn;

		// Slider value v maps to a Z scale of 0.2 + 0.8v, so 0 gives 0.2, 0.5 gives 0.6 and 1
		// gives 1.0.
		GameManager.instance.arrangeZScaleOfCyclinders(0.2f + sliderCyclinderThickness.value * 0.8f);
		GameManager.instance.restartLevelClicked();

	}

	public void sliderPlayerPositionChanged(){
		// Player Y is offset from its base by -0.5 + 0.5v: 0 lowers it by 0.5, 0.5 lowers it by
		// 0.25 and 1 leaves it at the base.
		Player.instance.transform.position = new Vector3(Player.instance.transform.position.x,Player.instance.basePositionOfPlayer.y + (-0.5f + sliderPlayerYPos.value * 0.5f),Player.instance.transform.position.z);
	}

	public void sliderCyclinderThicknessChanged(){
		GameManager.instance.arrangeZScaleOfCyclinders(0.2f + sliderCyclinderThickness.value * 0.8f);

	}

	/// <summary>
	/// Gradient colours written by colorChangedForCurrentSelection while a custom background is on;
	/// both start black.
	/// </summary>
	[HideInInspector]
	public Color backGroundGradientTopColor = Color.black ;
	[HideInInspector]
	public Color backGroundGradientBottomColor = Color.black ;

	/// <summary>
	/// Entries 0 and 1 are the first material's fill and rim, 2 and 3 the second's, 4 the dis
	/// material's _Color, 5 the orta rim, 6 and 7 the background gradient top and bottom. Fill and
	/// rim reads fall back to the main colour or _RimColor when the shader lacks the _Fill
	/// properties, and entries 0 to 5 are skipped when ColorManager returns no material.
	/// </summary>
	public void currentSelectionChanged(){

		// With no dropdown assigned, nothing is read.
		if(dropDownMaterial == null){
			return ;
		}
		if(dropDownMaterial.value == 0){
			if(ColorManager.instance.getIcMaterial() != null){
				if(ColorManager.instance.getIcMaterial().HasProperty("_FillColor")){
					colorPicker.CurrentColor = ColorManager.instance.getIcMaterial().GetColor("_FillColor");
				}
				else{
					colorPicker.CurrentColor = ColorManager.instance.getIcMaterial().color;
				}
			} 
		}
		else if(dropDownMaterial.value == 1){
			if(ColorManager.instance.getIcMaterial() != null){
				if(ColorManager.instance.getIcMaterial().HasProperty("_FillRimColor")){
					colorPicker.CurrentColor = ColorManager.instance.getIcMaterial().GetColor("_FillRimColor");
				}
				else{
					colorPicker.CurrentColor = ColorManager.instance.getIcMaterial().GetColor("_RimColor");
				}
			} 
		}
		else if(dropDownMaterial.value == 2){
			if(ColorManager.instance.getIc2Material() != null){
				if(ColorManager.instance.getIc2Material().HasProperty("_FillColor")){
					colorPicker.CurrentColor = ColorManager.instance.getIc2Material().GetColor("_FillColor");
				}
				else{
					colorPicker.CurrentColor = ColorManager.instance.getIc2Material().color;
				}
			} 
		}
		else if(dropDownMaterial.value == 3){
			if(ColorManager.instance.getIc2Material() != null){
				if(ColorManager.instance.getIc2Material().HasProperty("_FillRimColor")){
					colorPicker.CurrentColor = ColorManager.instance.getIc2Material().GetColor("_FillRimColor");
				}
				else{
					colorPicker.CurrentColor = ColorManager.instance.getIc2Material().GetColor("_RimColor");
				}
			} 
		}
		else if(dropDownMaterial.value == 4){
			if(ColorManager.instance.getDisMaterial() != null){
				colorPicker.CurrentColor = ColorManager.instance.getDisMaterial().GetColor("_Color");
			} 
		}
		else if(dropDownMaterial.value == 5){
			if(ColorManager.instance.getOrtaMaterial() != null){
				colorPicker.CurrentColor = ColorManager.instance.getOrtaMaterial().GetColor("_RimColor");
			} 
		}
		else if(dropDownMaterial.value == 6){
			// Entries 6 and 7 have no null check, so ColorManager.backgroundMaterial must be set.
			colorPicker.CurrentColor = ColorManager.instance.backgroundMaterial.GetColor("_GradientTopColor");
		}
		else if(dropDownMaterial.value == 7){
			colorPicker.CurrentColor = ColorManager.instance.backgroundMaterial.GetColor("_GradientBottomColor");
		}
	
	}

	/// <summary>
	/// Background entries 6 and 7 act only with a custom background and go to the gradient fields
	/// before ColorManager re-arranges the background; entries 0 to 5 act only with a custom theme
	/// and go into the custom materials, after which GameManager refreshes all materials. With
	/// neither flag on, nothing changes.
	/// </summary>
	public void colorChangedForCurrentSelection () {

		if(isUsingCustomBg){
			if(dropDownMaterial.value == 6){
				backGroundGradientTopColor = colorPicker.CurrentColor ;
				ColorManager.instance.arrangeBackgroundForLevel();
			}
			else if(dropDownMaterial.value == 7){
				backGroundGradientBottomColor = colorPicker.CurrentColor ;
				ColorManager.instance.arrangeBackgroundForLevel();
			}
		}

		if(isUsingCustomTheme){
			if(dropDownMaterial.value == 0){
				if(customIcMaterial.HasProperty("_FillColor")){
					customIcMaterial.SetColor("_FillColor",colorPicker.CurrentColor);
				}
				else{
					customIcMaterial.color = colorPicker.CurrentColor;
				}
			}
			else if(dropDownMaterial.value == 1){
				if(customIcMaterial.HasProperty("_FillRimColor")){
					customIcMaterial.SetColor("_FillRimColor",colorPicker.CurrentColor);
				}
				else{
					customIcMaterial.SetColor("_RimColor",colorPicker.CurrentColor);
				}
			}
			else if(dropDownMaterial.value == 2){
				if(customIc2Material.HasProperty("_FillColor")){
					customIc2Material.SetColor("_FillColor",colorPicker.CurrentColor);
				}
				else{
					customIc2Material.color = colorPicker.CurrentColor;
				}
			}
			else if(dropDownMaterial.value == 3){
				if(customIc2Material.HasProperty("_FillRimColor")){
					customIc2Material.SetColor("_FillRimColor",colorPicker.CurrentColor);
				}
				else{
					customIc2Material.SetColor("_RimColor",colorPicker.CurrentColor);
				}
			}
			else if(dropDownMaterial.value == 4){
				if(customDisMaterial.HasProperty("_Color")){
					customDisMaterial.SetColor("_Color",colorPicker.CurrentColor);
				}
				else{
					customDisMaterial.color = colorPicker.CurrentColor;
				}
			}
			else if(dropDownMaterial.value == 5){
				// Here _RimColor is tried first and _FillRimColor is the fallback, the reverse
				// order of entries 1 and 3.
				if(customOrtaMaterial.HasProperty("_RimColor")){
					customOrtaMaterial.SetColor("_RimColor",colorPicker.CurrentColor);
				}
				else{
					customOrtaMaterial.SetColor("_FillRimColor",colorPicker.CurrentColor);
				}
			}

			GameManager.instance.refreshAllMaterials();

		}

	}

	/// <summary>
	/// The flag is set first so the picker sync, material refresh, background update and canvas
	/// visibility all see the new state; only then is the dropdown reset to entry 0 when the theme
	/// turns on.
	/// </summary>
	public void customThemeToggled(){
		if(customThemeToggle.isOn){
			isUsingCustomTheme = true ;
		}
		else{
			isUsingCustomTheme = false ;
			
		}
		currentSelectionChanged();
		GameManager.instance.refreshAllMaterials();
		ColorManager.instance.arrangeBackgroundForLevel();
		showSettingsCanvas();


		if(isUsingCustomTheme){
			dropDownMaterial.value = 0;
		}
	}

	/// <summary>
	/// Turning the custom background on selects entry 6 and seeds the picker with the current top
	/// gradient colour; the background is re-arranged and the canvas refreshed in both states.
	/// </summary>
	public void customBgToggled(){

		isUsingCustomBg = customBgToggle.isOn ;
		if(isUsingCustomBg){
			dropDownMaterial.value = 6;
			colorPicker.CurrentColor = ColorManager.instance.backgroundMaterial.GetColor("_GradientTopColor");
		}
		ColorManager.instance.arrangeBackgroundForLevel();
		showSettingsCanvas();
	}
	
	public InputField customLevelInputField;

	/// <summary>
	/// An empty field does nothing, and int.Parse throws on non-numeric text. A valid number
	/// becomes GameManager's LEVEL; the field is cleared and the game-over panel hidden before the
	/// restart.
	/// </summary>
	public void loadCustomLevel () {
		if(customLevelInputField.text == string.Empty){
			return;
		}
		GameManager.instance.LEVEL = int.Parse(customLevelInputField.text);
		customLevelInputField.text = string.Empty;
		UiManager.instance.ShowOrHideGameOverPanelWithSecondChance(false);
		GameManager.instance.restartLevelClicked();
	}

	/// <summary>
	/// Endless generation runs only when the toggle turns on; the level restarts in both states.
	/// </summary>
	public void endlessLevelStateChanged () {
		if(endlessLevelToggle.isOn){
			GameManager.instance.doGenerationForEndlessSystem();
		}
		GameManager.instance.restartLevelClicked();
	}



	public void getMoneyClicked() {
		// Each click grants 500 coins through MarketManager.
		MarketManager.instance.earnCoin(500);
	}
	
 	public void resetMoneyClicked() {
		MarketManager.instance.resetCoin();
	}

	/// <summary>
	/// Reads the obstacle display toggle each time it is asked rather than caching it.
	/// </summary>
	public bool shouldDisplayObstacles () {
		return toggleForDisplayObstacles.isOn;
	}

	/// <summary>
	/// Every object in ColorManager's UI list follows the UI toggle, then the level restarts.
	/// </summary>
	public void toggleStateChangedInGeneral2Settings () {
		foreach(var item in ColorManager.instance.uiGameObjectListToBeOpenAndClose){
			item.SetActive(toggleForDisplayUI.isOn) ;
		}
		GameManager.instance.restartLevelClicked();
	}


}

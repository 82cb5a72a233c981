// The scene that Unity would load for the game, built in code by the host: the game objects, their
// components with the values the inspector would hold, the prefabs under an inactive holder, the
// level data assets loaded from data/, and blank placeholder materials, textures, sprites and clips.
// No game rule lives here.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Commands.Launch calls Build once per launch. Every other member here is a helper that Build
    /// and its Build* steps call while the scene root is still inactive.
    /// </summary>
    public static class Scene
    {
        /// <summary>Every component the scene holds, in the order it was added.</summary>
        public static readonly List<Component> Components = new List<Component>();

        /// <summary>
        /// This is the parent that Obj gives any object created with a null parent, so every such
        /// object lands under the scene root. Build assigns it before its first Obj call.
        /// </summary>
        static Transform root;
        /// <summary>
        /// The shared 1×1 texture that Mat puts on every material and Ring puts on every Blocks. It
        /// has to exist before the first Mat call, or materials would get whatever the field held
        /// before.
        /// </summary>
        static Texture blankTexture;
        /// <summary>
        /// IncludeFields lets System.Text.Json fill the public fields of the types nested inside
        /// the level assets, not only their properties.
        /// </summary>
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// These arrays line up by index: character i fires CharacterFireTypes[i] and costs
        /// CharacterCosts[i]. The loops run to CharacterFireTypes.Length, so CharacterCosts needs
        /// at least that many entries.
        /// </summary>
        static readonly CharFireTypeEnum[] CharacterFireTypes = { CharFireTypeEnum.BALL, CharFireTypeEnum.EGG, CharFireTypeEnum.SHRUKEN };
        static readonly int[] CharacterCosts = { 0, 10, 300 };
        /// <summary>
        /// RoadCosts alone sets how many road items the market gets: here three, costing 0, 5 and
        /// 200 coins.
        /// </summary>
        static readonly int[] RoadCosts = { 0, 5, 200 };

        /// <summary>
        /// Builds the whole scene under an inactive root, then activates it, so that every Awake
        /// runs before any Start, as when Unity loads a scene.
        /// </summary>
        public static void Build(string dataFolder)
        {
            // Emptied first so a later Build does not keep the earlier scene's components. Those
            // would shift the "#n" indexes that Commands.Resolve counts in this list.
            Components.Clear();
            GameObject sceneRoot = new GameObject("Scene");
            // Made inactive before any child exists. Under Unity's rules, adding a component to an
            // active object runs its Awake at once, before Build has filled that component's
            // fields below.
            sceneRoot.SetActive(false);
            root = sceneRoot.transform;
            // Created before anything else because every Mat call and every Ring reads
            // blankTexture.
            blankTexture = Tex("blank");
            Transform prefabs = Obj("Prefabs").transform;
            // This holder keeps its own inactive flag after sceneRoot.SetActive(true). So the
            // gold, stage controller and ball prefabs under it stay inactive in the hierarchy.
            prefabs.gameObject.SetActive(false);

            // Level data assets.
            LevelManager levelManager = Add<LevelManager>(Obj("LevelManager"));
            // Each asset takes its name from its file, such as "easyStages". A missing file throws
            // from File.ReadAllText and stops Build partway.
            levelManager.easyStages = LoadAsset<CustomStages>(Path.Combine(dataFolder, "easyStages.json"));
            levelManager.mediumStages = LoadAsset<CustomStages>(Path.Combine(dataFolder, "mediumStages.json"));
            levelManager.hardStages = LoadAsset<CustomStages>(Path.Combine(dataFolder, "hardStages.json"));
            levelManager.oldStages = LoadAsset<CustomStages>(Path.Combine(dataFolder, "oldStages.json"));

            // Themes and the materials the rings, road and background use.
            ColorManager colorManager = Add<ColorManager>(Obj("ColorManager"));
            // Two normal themes, blue then pink, each made by NormalTheme from a pair of colors.
            colorManager.normalLevelThemes.Add(NormalTheme("blue", new Color(0.2f, 0.5f, 1f), new Color(0.1f, 0.9f, 0.9f)));
            colorManager.normalLevelThemes.Add(NormalTheme("pink", new Color(1f, 0.4f, 0.7f), new Color(1f, 0.8f, 0.2f)));
            // Map themes get exactly one entry, with its own texture, obstacle and road materials,
            // a green gradient and two ball colors.
            colorManager.mapLevelThemes.Add(new MapLevelThemeMeta {
                levelTexture = Tex("mapTexture"), obstacleMaterial = Mat("mapObstacle", new Color(0.3f, 0.2f, 0.1f)),
                backgroundMeta = Background(new Color(0.1f, 0.4f, 0.1f), new Color(0.6f, 0.9f, 0.5f)),
                roadMaterial = Mat("mapRoad", new Color(0.5f, 0.4f, 0.3f)),
                ballColorList = new List<Color> { Color.green, Color.yellow } });
            // Bonus themes likewise get exactly one entry, with a colored and a grayscale texture.
            colorManager.bonusLevelThemes.Add(new BonusLevelThemeMeta {
                bonusLevelTexture = Tex("bonusTexture"), grayScaleTexture = Tex("bonusGrayScale"),
                backgroundMeta = Background(new Color(0.3f, 0.1f, 0.4f), new Color(1f, 0.8f, 0.3f)),
                roadMaterial = Mat("bonusRoad", new Color(0.9f, 0.7f, 0.1f)),
                ballColorList = new List<Color> { Color.yellow, Color.white } });
            colorManager.ortaMaterial = Mat("orta", Color.gray);
            colorManager.backgroundMaterial = Mat("background", Color.black);
            // Both gradient colors on the background material are set to black, on top of the fill
            // and rim values Mat already set.
            colorManager.backgroundMaterial.SetColor("_GradientTopColor", Color.black);
            colorManager.backgroundMaterial.SetColor("_GradientBottomColor", Color.black);
            // The Background renderer sits at z 60 and uses the very material held in
            // colorManager.backgroundMaterial. Because it is assigned as sharedMaterial, changes
            // made through that field show on this renderer.
            AddRenderer(Obj("Background", null, new Vector3(0, 0, 60)), colorManager.backgroundMaterial);
            // roadRenderer is the Road object's MeshRenderer, not a prefab.
            colorManager.roadRenderer = AddRenderer(Obj("Road"), Mat("road", Color.gray));

            // The stage controller prefab, its gold, and the ball prefabs.
            GameObject gold = Obj("gold", prefabs, new Vector3(0, 1.1f, 0));
            // The gold sits 1.1 up under the inactive Prefabs holder. It becomes GameManager's
            // goldPrefab below.
            AddRenderer(gold, Mat("gold", Color.yellow));
            // Built before the ball prefabs, which puts its Blocks and segment components earlier
            // in Components.
            GameObject stagePrefab = StageControllerPrefab(prefabs);
            List<GameObject> ballPrefabs = new List<GameObject>();
            List<GameObject> forceBallPrefabs = new List<GameObject>();
            // One plain and one force ball per fire type, in CharacterFireTypes order, so
            // ballPrefabs[i] and forceBallPrefabs[i] both belong to fire type i. Names come from
            // the enum, for example "ball_EGG" at index 1 and "forceBall_SHRUKEN" at index 2.
            foreach (CharFireTypeEnum fireType in CharacterFireTypes)
            {
                ballPrefabs.Add(BallPrefab("ball_" + fireType, prefabs, false));
                forceBallPrefabs.Add(BallPrefab("forceBall_" + fireType, prefabs, true));
            }

            // Player, its characters and the camera.
            GameObject playerGo = Obj("Player", null, new Vector3(0, 1, 0));
            Player player = Add<Player>(playerGo);
            // The player starts with the first plain ball, ball_BALL.
            player.ballPrefab = ballPrefabs[0];
            // The camera container copies the player's position (0, 1, 0) as its local position
            // but is parented to the scene root, not to the player. Its 270 degree turn about x is
            // set on the next line.
            player.cameraContainer = Obj("CameraContainer", null, playerGo.transform.position).transform;
            player.cameraContainer.localEulerAngles = new Vector3(270, 0, 0);
            player.particleSystem = Particles("confetti", null);
            List<GameObject> characterModels = new List<GameObject>();
            // One model per fire type, each a child of the player with a CharacterOption and an
            // Animation. They are kept in characterModels so that market character item i gets
            // model i.
            for (int i = 0; i < CharacterFireTypes.Length; i++)
            {
                GameObject model = Obj("character" + i, playerGo.transform);
                CharacterOption option = Add<CharacterOption>(model);
                option.characterAnimation = Add<Animation>(model);
                characterModels.Add(model);
            }

            // Game manager and the effects it drives.
            GameManager gameManager = Add<GameManager>(Obj("GameManager"));
            gameManager.blockControllPrefab_WithObstacles = stagePrefab;
            gameManager.goldPrefab = gold;
            gameManager.levelBonusMode = LoadAsset<LevelBonusMode>(Path.Combine(dataFolder, "levelBonusMode.json"));
            // An inspector-like value of 5 for the bonus multiplier.
            gameManager.bonusMultiplier = 5;
            gameManager.player = player;
            gameManager.wrongShootParticleSystem = Particles("wrongShootParticles", null);
            GameObject glass = Obj("GlassBreaker");
            // GlassBreaker gets two shard groups from GlassParts, each holding three shards and
            // starting inactive.
            gameManager.gb = Add<GlassBreaker>(glass);
            gameManager.gb.part1 = GlassParts("part1", glass.transform);
            gameManager.gb.part2 = GlassParts("part2", glass.transform);
            // ExploderObject lives in the Exploder namespace. Commands.Resolve only looks up
            // global-namespace types, so show and click cannot reach it.
            Add<Exploder.ExploderObject>(Obj("Exploder"));

            BallPool ballPool = Add<BallPool>(Obj("BallPool"));
            // Each pool gets the prefab list built above in fire-type order: BallPool the plain
            // balls, PBallPool the force balls.
            ballPool.ballPrefabs.AddRange(ballPrefabs);
            PBallPool pBallPool = Add<PBallPool>(Obj("PBallPool"));
            pBallPool.ballPrefabs.AddRange(forceBallPrefabs);
            PaintBallPool paintBallPool = Add<PaintBallPool>(Obj("PaintBallPool"));
            // The single paint ball prefab is a plain ball (forceBall false) with its own
            // material.
            paintBallPool.ballPrefab = BallPrefab("paintBall", prefabs, false);

            SplashParticleManager splashes = Add<SplashParticleManager>(Obj("SplashParticles"));
            // Four splash systems, each with a splashDrops child system. Only the parents go into
            // splashParticles, and Particles leaves every one of these objects inactive.
            for (int i = 0; i < 4; i++)
            {
                ParticleSystem splash = Particles("splash" + i, splashes.transform);
                Particles("splashDrops", splash.transform);
                splashes.splashParticles.Add(splash);
            }

            SoundManager soundManager = Add<SoundManager>(Obj("SoundManager"));
            // The AudioSource shares the SoundManager's own GameObject.
            soundManager.source = Add<AudioSource>(soundManager.gameObject);
            // The count starts at 1, so the four clips are named hit1 to hit4.
            for (int i = 1; i <= 4; i++)
            {
                soundManager.soundClipList.Add(new AudioClip("hit" + i));
            }
            Add<VibrationManager>(Obj("VibrationManager"));
            Add<AdManager>(Obj("AdManager"));
            Add<AnalyticsManager>(Obj("AnalyticsManager"));
            Add<Purchaser>(Obj("Purchaser"));
            Add<GravityController>(Obj("GravityController"));
            Add<MapManager>(Obj("MapManager"));

            // The user interface.
            Transform canvas = Obj("Canvas").transform;
            // UiManager sits on the Canvas object itself, and every panel below is a child of it.
            UiManager ui = Add<UiManager>(canvas.gameObject);
            GameObject hud = Obj("Hud", canvas);
            gameManager.levelText = Label("levelText", hud.transform);
            gameManager.scoreText = Label("scoreText", hud.transform);
            gameManager.bestScoreText = Label("bestScoreText", hud.transform);
            // Only the hud goes into ColorManager's open-and-close list; the panels do not.
            colorManager.uiGameObjectListToBeOpenAndClose.Add(hud);

            // Built with Obj rather than Panel, so the start panel keeps an active flag, while
            // gamePanel is turned off explicitly. Commands.Status lists open panels from exactly
            // these activeSelf flags.
            ui.startPanel = Obj("StartPanel", canvas);
            Add<NonDrawingGraphic>(Obj("TapToPlay", ui.startPanel.transform));
            ui.gamePanel = Obj("GamePanel", canvas);
            ui.gamePanel.SetActive(false);
            ui.levelBar = Obj("LevelBar", ui.gamePanel.transform);
            ui.currentLevelText = Label("currentLevel", ui.levelBar.transform);
            ui.nextLevelText = Label("nextLevel", ui.levelBar.transform);
            for (int i = 0; i < 3; i++)
            {
                // Three stage marks, each an Image with its own empty sprite.
                ui.stageMarks.Add(Picture("stageMark" + i, ui.levelBar.transform));
            }
            // The bonus label starts with the text "BONUS" and is hidden on the next line.
            ui.bonusText = Label("bonusText", ui.gamePanel.transform, "BONUS");
            ui.bonusText.gameObject.SetActive(false);
            // Panel leaves these three panels inactive.
            ui.levelCompletedPanel = Panel("LevelCompletedPanel", canvas);
            ui.gameOverPanel = Panel("GameOverPanel", canvas);
            // The button's own flag stays active inside the inactive game over panel. When the
            // panel opens, Status reports "gameOver+secondChance" for as long as the button's flag
            // is still on.
            ui.secondChanceButton = Press("SecondChanceButton", ui.gameOverPanel.transform).gameObject;
            ui.gameOverLevelText = Label("gameOverLevel", ui.gameOverPanel.transform);
            gameManager.gameOverScoreText = Label("gameOverScore", ui.gameOverPanel.transform);
            gameManager.gameOverBestScoreText = Label("gameOverBestScore", ui.gameOverPanel.transform);
            ui.bonusCompletedPanel = Panel("BonusCompletedPanel", canvas);
            ui.bonusDiamondCountText = Label("bonusDiamondCount", ui.bonusCompletedPanel.transform);
            ui.noAdsButton = Press("NoAdsButton", canvas).gameObject;

            PerfectManager perfectManager = Add<PerfectManager>(Obj("PerfectManager"));
            perfectManager.perfectType = PerfectType.FREEZE;
            // The power button is a child of the game panel, so it is hidden while gamePanel is
            // inactive. The power circle and the Animation are attached to this same transform.
            perfectManager.powerOnGUIShowingTransform = Press("PowerButton", ui.gamePanel.transform).transform;
            perfectManager.powerCircle = Picture("powerCircle", perfectManager.powerOnGUIShowingTransform);
            perfectManager.powerBtnAnim = Add<Animation>(perfectManager.powerOnGUIShowingTransform.gameObject);
            perfectManager.frozenParticleSystem = Particles("frozenParticles", null);

            RateUsManager rateUs = Add<RateUsManager>(Obj("RateUsManager"));
            // The popup starts inactive, and Status lists it as "rateUs" whenever it is active.
            rateUs.androidPopUp = Panel("RateUsPopUp", canvas);

            // The market has its own object under the canvas. Its gold text is placed under the
            // hud, which is in ColorManager's list, not under the market.
            MarketManager market = Add<MarketManager>(Obj("Market", canvas));
            market.progressText = Label("progress", market.transform);
            market.progressBar = Picture("progressBar", market.transform);
            market.goldText = Label("gold", hud.transform);
            market.marketButtonMarker = Obj("MarketButtonMarker", canvas);
            market.marketButtonMarker.SetActive(false);
            // Character item i gets id i, cost CharacterCosts[i], fire type i and model i. For
            // example, "character2" costs 300 coins and fires SHRUKEN.
            for (int i = 0; i < CharacterFireTypes.Length; i++)
            {
                MarketItem item = ShopItem("character" + i, market.transform, i, CharacterCosts[i]);
                item.charFireTypeEnum = CharacterFireTypes[i];
                item.charModel = characterModels[i];
                market.marketItemsCharacters.Add(item);
            }
            for (int i = 0; i < RoadCosts.Length; i++)
            {
                // Road items get ids 0 to 2 and their own materials, with a red channel of 0.2 ×
                // i. For example, road2 is (0.4, 0.3, 0.8).
                MarketItem item = ShopItem("road" + i, market.transform, i, RoadCosts[i]);
                item.roadMaterial = Mat("shopRoad" + i, new Color(0.2f * i, 0.3f, 0.8f));
                market.marketItemsRoads.Add(item);
            }

            // The coin image starts hidden. goldCounter is the market's gold text transform, so
            // setting its position to (2, 8, 0) moves that label too.
            CoinCollectAnimationController coins = Add<CoinCollectAnimationController>(Obj("CoinCollectAnimation", canvas));
            coins.coin = Picture("coin", coins.transform).transform;
            coins.coin.gameObject.SetActive(false);
            coins.goldCounter = market.goldText.transform;
            coins.goldCounter.position = new Vector3(2, 8, 0);

            // These three steps run before activation, so their components also wait for
            // activation before their Awake runs.
            BuildSettings(canvas);
            BuildLoadingPanel(canvas);
            BuildDecorations(prefabs);

            // Activation makes every object whose own flag is on active in the hierarchy. Objects
            // turned off above, such as the prefabs, panels, particles and settings canvas, stay
            // inactive.
            sceneRoot.SetActive(true);
            // The sound toggle is on, as a player would leave it.
            soundManager.soundOnOff(true);
        }

        static void BuildSettings(Transform canvas)
        {
            // The SettingsManager object sits under the scene root, while its canvas sits under
            // Canvas. SettingsPanel shares the manager's object and points at that same canvas.
            SettingsManager settings = Add<SettingsManager>(Obj("SettingsManager"));
            GameObject settingsCanvas = Obj("SettingsCanvas", canvas);
            Transform s = settingsCanvas.transform;
            settings.settingsCanvas = settingsCanvas;
            Add<SettingsPanel>(settings.gameObject).panel = settingsCanvas;
            // Four tab buttons, then the four panels they belong to, all children of the settings
            // canvas.
            settings.colorTabButton = Press("colorTab", s);
            settings.cameraTabButton = Press("cameraTab", s);
            settings.generalTabButton = Press("generalTab", s);
            settings.general2TabButton = Press("general2Tab", s);
            settings.colorPanel = Obj("ColorPanel", s);
            settings.cameraPanel = Obj("CameraPanel", s);
            settings.generalPanel = Obj("GeneralPanel", s);
            settings.general2Panel = Obj("General2Panel", s);

            Transform camera = settings.cameraPanel.transform;
            // The custom camera toggle starts off. The inner panel holds three input fields that
            // Field leaves empty.
            settings.useCustomCameraToggle = Switch("useCustomCamera", camera, false);
            settings.cameraInnerPanel = Obj("CameraInnerPanel", camera);
            settings.cameraYPositionInputField = Field("cameraY", settings.cameraInnerPanel.transform);
            settings.cameraZPositionInputField = Field("cameraZ", settings.cameraInnerPanel.transform);
            settings.cameraDirectionInputField = Field("cameraDirection", settings.cameraInnerPanel.transform);

            Transform color = settings.colorPanel.transform;
            settings.colorPicker = Add<ColorPicker>(Obj("ColorPicker", color));
            settings.dropDownMaterial = Add<Dropdown>(Obj("materialDropdown", color));
            // This stands in for an inspector listener: the chosen index is dropped and
            // currentSelectionChanged is called. The level type dropdown below gets no listener.
            settings.dropDownMaterial.onValueChanged.AddListener(value => settings.currentSelectionChanged());
            settings.customThemeToggle = Switch("customTheme", color, false);
            settings.customBgToggle = Switch("customBackground", color, false);
            // Four custom materials with fixed colors: red, blue, black and white.
            settings.customIcMaterial = Mat("customIc", Color.red);
            settings.customIc2Material = Mat("customIc2", Color.blue);
            settings.customDisMaterial = Mat("customDis", Color.black);
            settings.customOrtaMaterial = Mat("customOrta", Color.white);

            Transform general = settings.generalPanel.transform;
            settings.endlessLevelToggle = Switch("endless", general, false);
            settings.dropdownForLevelType = Add<Dropdown>(Obj("levelTypeDropdown", general));
            settings.toggleForBoost = Switch("boost", general, false);
            settings.toggleLeaveGlassesBroken = Switch("leaveGlassesBroken", general, false);
            // Among the general toggles, only shootWithCurve starts on.
            settings.toggleShootWithCurve = Switch("shootWithCurve", general, true);
            settings.toggleCoveringObstacles = Switch("coveringObstacles", general, false);
            settings.sliderCyclinderThickness = Add<Slider>(Obj("cylinderThickness", general));
            // Both sliders start at 1.
            settings.sliderCyclinderThickness.value = 1;
            settings.sliderPlayerYPos = Add<Slider>(Obj("playerYPosition", general));
            settings.sliderPlayerYPos.value = 1;
            settings.customLevelInputField = Field("customLevel", general);

            Transform general2 = settings.general2Panel.transform;
            // Every display toggle on the second general panel starts on.
            settings.toggleForDisplayObstacles = Switch("displayObstacles", general2, true);
            settings.toggleForDisplayHalka = Switch("displayRing", general2, true);
            settings.toggleForDisplayWholeCyclinder = Switch("displayWholeCylinder", general2, true);
            settings.toggleForDisplayRoad = Switch("displayRoad", general2, true);
            settings.toggleForDisplayChar = Switch("displayCharacter", general2, true);
            settings.toggleForDisplayUI = Switch("displayUI", general2, true);
            // Hidden last, after all children exist. The children are inactive in the hierarchy
            // with it, and Status lists "settings" once it is active.
            settingsCanvas.SetActive(false);
        }

        static void BuildLoadingPanel(Transform canvas)
        {
            // The loading panel's object stays active. Status reports "loading" while any
            // LoadingPanel in Components is not destroyed, because a destroyed UnityEngine.Object
            // compares equal to null.
            LoadingPanel loading = Add<LoadingPanel>(Obj("LoadingPanel", canvas));
            // bgColor is an Image on the panel's own object.
            loading.bgColor = Add<Image>(loading.gameObject);
            loading.loadingText = Add<TextMeshProUGUI>(Obj("loadingText", loading.transform));
            loading.loadingBlock = Obj("LoadingBlock", loading.transform);
            loading.loadingPanelAnimationAllContainer = Obj("LoadingCircles", loading.transform);
            // Eight circles whose objects are all active, but only circle0 has its Image enabled.
            for (int i = 0; i < 8; i++)
            {
                Image circle = Picture("circle" + i, loading.loadingPanelAnimationAllContainer.transform);
                circle.enabled = i == 0;
                loading.circleList.Add(circle);
            }
        }

        static void BuildDecorations(Transform prefabs)
        {
            Transform decorations = Obj("Decorations").transform;
            // The arrow starts at (0, 1, 2), midway between PointA at y 0.5 and PointB at y 1.5.
            Bounce bounce = Add<Bounce>(Obj("BouncingArrow", decorations, new Vector3(0, 1, 2)));
            bounce.PointA = Obj("PointA", decorations, new Vector3(0, 0.5f, 2)).transform;
            bounce.PointB = Obj("PointB", decorations, new Vector3(0, 1.5f, 2)).transform;
            bounce.speed = 1;
            Add<SpinY>(Obj("SpinningDiamond", decorations)).rotationSpeed = 90;

            GameObject glow = Obj("Glow", decorations);
            AddRenderer(glow, Mat("glow", Color.red));
            ColorPropertyChange colorChange = Add<ColorPropertyChange>(glow);
            colorChange.propertyName = "_Color";
            colorChange.colorValues = new[] { Color.red, Color.blue, Color.green };
            GameObject pulse = Obj("Pulse", decorations);
            // _Intensity is set to 0 on the shared material, matching the first of the two values
            // FloatPropertyChange gets below.
            AddRenderer(pulse, Mat("pulse", Color.white)).sharedMaterial.SetFloat("_Intensity", 0);
            FloatPropertyChange floatChange = Add<FloatPropertyChange>(pulse);
            floatChange.propertyName = "_Intensity";
            floatChange.floatValues = new[] { 0f, 1f };

            // The sky object sits farther along z (80) than Background (60) and carries its own
            // renderer for SetGradientColors.
            GameObject sky = Obj("SkyGradient", decorations, new Vector3(0, 0, 80));
            AddRenderer(sky, Mat("skyGradient", Color.black));
            Add<SetGradientColors>(sky);

            GameObject water = Obj("Water", decorations);
            Material waterMaterial = Mat("water", Color.blue);
            // Replaces the blank main texture that Mat set with waterTexture.
            waterMaterial.mainTexture = Tex("waterTexture");
            AddRenderer(water, waterMaterial);
            UNOShaderHelper helper = Add<UNOShaderHelper>(water);
            // Two animation entries: one scrolls _MainTex by (0.5, 0), the other rotates through
            // "_RotationMatrix" at 90 about the pivot (0.5, 0.5).
            UNOShaderHelper.UNOShaderHelperData waterData = new UNOShaderHelper.UNOShaderHelperData();
            waterData.animate.Add(new UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData {
                AnimateUV = UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Scroll,
                propertyName = "_MainTex", ScrollSpeed = new Vector2(0.5f, 0) });
            waterData.animate.Add(new UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData {
                AnimateUV = UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Rotate,
                matrix = "_RotationMatrix", RotateSpeed = 90, RotatePivot = new Vector3(0.5f, 0.5f, 0) });
            helper.materialsList.Add(waterData);
            UNOShaderUVAnimate uvAnimate = Add<UNOShaderUVAnimate>(water);
            uvAnimate.compUNOShaderHelper = helper;
            // materialsList holds exactly one entry, at index 0.
            uvAnimate.matId = 0;

            RoadControlForControl roads = Add<RoadControlForControl>(Obj("RoadControl", decorations));
            // A single sequence holding two level roads and two endless roads, all active children
            // of RoadControl.
            RoadSequences sequence = new RoadSequences { roadsForLevels = new List<GameObject>(), roadsForEndless = new List<GameObject>() };
            for (int i = 0; i < 2; i++)
            {
                sequence.roadsForLevels.Add(Obj("levelRoad" + i, roads.transform));
                sequence.roadsForEndless.Add(Obj("endlessRoad" + i, roads.transform));
            }
            roads.roadsSequences.Add(sequence);
        }

        /// <summary>
        /// One stage: the ring (halka), the normal and map inner rings of 12 segments, the outer
        /// obstacle ring of 24 segments at 15 degree steps, the bonus ring of 36 segments, p1 and
        /// the explosion position.
        /// </summary>
        static GameObject StageControllerPrefab(Transform prefabs)
        {
            GameObject go = Obj("StageController", prefabs);
            // The controller sits on the StageController object under the inactive Prefabs holder.
            BlockController controller = Add<BlockController>(go);
            controller.halka = Obj("halka", go.transform);
            AddRenderer(controller.halka, Mat("halka", Color.gray));
            // The normal and map inner rings both have 12 segments at 30 degrees. innerCircle
            // starts as the normal ring and outerCircle as outerCircleType1.
            controller.innerCircle_slice_mesh_normal = Ring("innerCircleNormal", controller, 12, 30, true);
            controller.innerCircle_slice_mesh_map = Ring("innerCircleMap", controller, 12, 30, true);
            controller.innerCircle = controller.innerCircle_slice_mesh_normal;
            controller.outerCircleType1 = Ring("outerCircle", controller, 24, 15, false);
            controller.outerCircle = controller.outerCircleType1;
            controller.bonusCircle = Ring("bonusCircle", controller, 36, 10, false);
            controller.bossMaterial = Mat("boss", Color.red);
            controller.p1 = AddRenderer(Obj("p1", go.transform), Mat("p1", Color.white));
            controller.mapLevelMaterial = Mat("mapLevel", Color.white);
            controller.mapLevelImitatorMaterial = Mat("mapLevelImitator", Color.white);
            // The explosion point sits 0.3 back along z from the controller.
            controller.explosionPosition = Obj("explosionPosition", go.transform, new Vector3(0, 0, -0.3f)).transform;
            return go;
        }

        /// <summary>
        /// Makes count segments turned step degrees apart about local z. For every call here, count
        /// × step is 360: 12 × 30, 24 × 15 and 36 × 10.
        /// </summary>
        static Blocks Ring(string name, BlockController controller, int count, float step, bool inner)
        {
            GameObject ring = Obj(name, controller.transform);
            Blocks blocks = Add<Blocks>(ring);
            blocks.blockController = controller;
            blocks.fillAnimationTextureGrayScale = blankTexture;
            BlockStartTransformInfo startInfo = new BlockStartTransformInfo { startLocalPos = Vector3.zero, startLocalScale = Vector3.one };
            // These private fields are set through SetField. The normal and map fields both get
            // the same value: zero position and unit scale.
            SetField(blocks, "startTransformInfoForNormalLevel", startInfo);
            SetField(blocks, "startTransformInfoForMapLevel", startInfo);
            // One material per ring, shared by every segment's renderer, so changing it recolors
            // the whole ring.
            Material material = Mat(name, Color.white);
            for (int i = 0; i < count; i++)
            {
                GameObject part = Obj(name + "Part" + i, ring.transform);
                part.transform.localEulerAngles = new Vector3(0, 0, step * i);
                part.transform.localScale = new Vector3(2.5f, 2.5f, 1);
                AddRenderer(part, material);
                // Inner rings get TimeFillTrigger, and only a non-inner ring of exactly 24
                // segments gets TimeFillForOuterObstacles. The 36-segment bonus ring gets neither,
                // and an outer ring with any other count would lose the component.
                if (inner)
                {
                    Add<TimeFillTrigger>(part);
                }
                else if (count == 24)
                {
                    Add<TimeFillForOuterObstacles>(part);
                }
            }
            return blocks;
        }

        static GameObject BallPrefab(string name, Transform prefabs, bool forceBall)
        {
            // Each ball prefab gets its own material named after it, a Rigidbody, and then either
            // PBall or Ball.
            GameObject go = Obj(name, prefabs);
            AddRenderer(go, Mat(name, Color.white));
            Add<Rigidbody>(go);
            if (forceBall)
            {
                Add<PBall>(go);
            }
            else
            {
                Add<Ball>(go);
            }
            return go;
        }

        static GameObject GlassParts(string name, Transform parent)
        {
            // Three shards, each with a fresh material named "glass", and the group is turned off
            // before it is returned.
            GameObject parts = Obj(name, parent);
            for (int i = 0; i < 3; i++)
            {
                AddRenderer(Obj(name + "Shard" + i, parts.transform), Mat("glass", Color.white));
            }
            parts.SetActive(false);
            return parts;
        }

        static MarketItem ShopItem(string name, Transform parent, int id, int cost)
        {
            // Every shop item unlocks with coins and uses green, red and gray cost colors. Its buy
            // and select buttons are stored as GameObjects.
            MarketItem item = Add<MarketItem>(Obj(name, parent));
            item.id = id;
            item.cost = cost;
            item.unlockType = UnlockType.withCoin;
            item.characterImage = Picture("image", item.transform);
            item.bg = Picture("bg", item.transform);
            item.selectedImage = Obj("selected", item.transform);
            item.costTxt = Label("cost", item.transform);
            item.unlockableCostColor = Color.green;
            item.notUnlockableCostColor = Color.red;
            item.disAbleColor = Color.gray;
            item.buyLayerBtn = Press("buy", item.transform).gameObject;
            item.selectLayerBtn = Press("select", item.transform).gameObject;
            return item;
        }

        static NormalLevelThemeMeta NormalTheme(string name, Color first, Color second)
        {
            // ic1 and paintIc1 take the first color, ic2 and paintIc2 the second. The background
            // runs from first to second, and the paint background from white to first. For blue,
            // the ball colors are (0.2, 0.5, 1) and (0.1, 0.9, 0.9).
            return new NormalLevelThemeMeta {
                obstacleMaterial = Mat(name + "Obstacle", Color.black),
                ic1Material = Mat(name + "Ic1", first),
                ic2Material = Mat(name + "Ic2", second),
                paintIc1Material = Mat(name + "PaintIc1", first),
                paintIc2Material = Mat(name + "PaintIc2", second),
                paintObstacleMaterial = Mat(name + "PaintObstacle", Color.gray),
                paintBackgroundMeta = Background(Color.white, first),
                backgroundMeta = Background(first, second),
                roadMaterial = Mat(name + "Road", Color.gray),
                ballColorList = new List<Color> { first, second } };
        }

        static BackgroundMeta Background(Color top, Color bottom)
        {
            // Only the two gradient colors are filled in.
            return new BackgroundMeta { gradientTopColor = top, gradientBottomColor = bottom };
        }

        static T LoadAsset<T>(string path) where T : ScriptableObject
        {
            // The asset is created empty, then filled from the file. JSON properties that are
            // absent leave the field's default.
            T asset = ScriptableObject.CreateInstance<T>();
            // A path ending "levelBonusMode.json" gives the asset the name "levelBonusMode".
            asset.name = Path.GetFileNameWithoutExtension(path);
            using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty property in json.RootElement.EnumerateObject())
                {
                    // Type.GetField(string) matches public fields by exact, case-sensitive name. A
                    // JSON property with no such field yields null, and the next line then throws
                    // NullReferenceException.
                    FieldInfo field = typeof(T).GetField(property.Name);
                    field.SetValue(asset, property.Value.Deserialize(field.FieldType, JsonOptions));
                }
            }
            return asset;
        }

        static void SetField(object target, string name, object value)
        {
            // Reaches private instance fields too. An unknown name makes GetField return null, and
            // SetValue then throws NullReferenceException.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        static GameObject Obj(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            // A null parent means the scene root. worldPositionStays false keeps the new object's
            // zero local position and unit scale relative to its parent.
            go.transform.SetParent(parent == null ? root : parent, false);
            return go;
        }

        static GameObject Obj(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = Obj(name, parent);
            // Set after parenting, so the position is local to the parent, or to the root when
            // parent is null.
            go.transform.localPosition = localPosition;
            return go;
        }

        static T Add<T>(GameObject go) where T : Component
        {
            T component = go.AddComponent<T>();
            // Only components added through Add go into Components, in call order, which is the
            // order "#n" counts in Commands.Resolve.
            Components.Add(component);
            return component;
        }

        static Material Mat(string name, Color color)
        {
            // A new Material on every call, even for a repeated name.
            Material material = new Material(name);
            material.color = color;
            material.mainTexture = blankTexture;
            material.SetColor("_FillColor", color);
            material.SetColor("_FillRimColor", Color.Lerp(color, Color.white, 0.5f));
            // Both rim colors are halfway toward white. For example, red (1, 0, 0) becomes (1,
            // 0.5, 0.5).
            material.SetColor("_RimColor", Color.Lerp(color, Color.white, 0.5f));
            material.SetFloat("_FillAmount", 0);
            material.SetTexture("_FillMap", blankTexture);
            material.SetTexture("_FillTex", blankTexture);
            return material;
        }

        static Texture Tex(string name)
        {
            Texture2D texture = new Texture2D(1, 1);
            texture.name = name;
            return texture;
        }

        static MeshRenderer AddRenderer(GameObject go, Material material)
        {
            MeshRenderer renderer = Add<MeshRenderer>(go);
            // Assigned as sharedMaterial, so renderers given the same material share one instance.
            renderer.sharedMaterial = material;
            return renderer;
        }

        static ParticleSystem Particles(string name, Transform parent)
        {
            GameObject go = Obj(name, parent);
            // The object is turned off before the ParticleSystem is added and keeps that flag
            // after the root activates.
            go.SetActive(false);
            return Add<ParticleSystem>(go);
        }

        static GameObject Panel(string name, Transform parent)
        {
            GameObject panel = Obj(name, parent);
            // Panels start inactive until game code or a command opens them.
            panel.SetActive(false);
            return panel;
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            Text label = Add<Text>(Obj(name, parent));
            label.text = text;
            return label;
        }

        static Image Picture(string name, Transform parent)
        {
            Image image = Add<Image>(Obj(name, parent));
            // Each Image gets its own new Sprite, so sprite is never left unset.
            image.sprite = new Sprite();
            return image;
        }

        static Button Press(string name, Transform parent)
        {
            GameObject go = Obj(name, parent);
            Image image = Add<Image>(go);
            Button button = Add<Button>(go);
            // The Button and its Image share one object, and button.image links them.
            button.image = image;
            return button;
        }

        static Toggle Switch(string name, Transform parent, bool isOn)
        {
            Toggle toggle = Add<Toggle>(Obj(name, parent));
            // isOn is set at build time, while the root is still inactive.
            toggle.isOn = isOn;
            return toggle;
        }

        static InputField Field(string name, Transform parent)
        {
            InputField field = Add<InputField>(Obj(name, parent));
            // Every input field starts with empty text.
            field.text = string.Empty;
            return field;
        }
    }
}

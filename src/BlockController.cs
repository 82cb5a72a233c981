/*
 * Builds and resets a rotating cylinder of blocks for one stage of a level. setInfo runs first: it
 * picks the inner-ring skin from the level number, keeps an instantiated skin for reuse outside
 * map mode, and sets materials for map and bonus modes. startFanningInnerCircle then calls
 * arrangeBlocks, which shows or hides ring parts from the current StageInfo or bonus info and
 * counts remainingLife and partCount, before the fanning starts. The fields innerCircle,
 * outerCircle, currentStation and the skin cache carry state from setInfo into later calls, so
 * setInfo must come before startFanningInnerCircle.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BlockController : MonoBehaviour
{
    public GameObject halka;
    /// <summary>
    /// The inner ring now in use: one of the two built-in slice meshes or a copy instantiated from
    /// blockSkinsPrefabs, which setInfo may destroy.
    /// </summary>
    public Blocks innerCircle;
    /// <summary>
    /// Skin kept between calls outside map mode; it is reused while the computed skin index stays
    /// the same.
    /// </summary>
    private Blocks tempInnerCircleSkin;
    public Blocks innerCircle_slice_mesh_normal;
    public Blocks innerCircle_slice_mesh_map;
    /// <summary>
    /// Skin index k above zero maps to blockSkinsPrefabs[k - 1]; index 0 means a built-in slice
    /// mesh.
    /// </summary>
    public List<GameObject> blockSkinsPrefabs;
    /// <summary>
    /// setInfo and arrangeBlocks assign outerCircleType1 to it before it is used.
    /// </summary>
    public Blocks outerCircle;
    public Blocks outerCircleType1;
    public Blocks bonusCircle;
    public Material bossMaterial;
    /// <summary>
    /// Its sharedMaterial gets the bonus texture, so every renderer sharing that material changes
    /// too.
    /// </summary>
    public MeshRenderer p1;
    public Material mapLevelMaterial, mapLevelImitatorMaterial;
    public Transform explosionPosition;
    private float innerSpeed;
    private float outerSpeed;
    private bool dondur;
    private int currentStation;
    /// <summary>
    /// -2 is not produced by the level computation for non-negative levels, so it forces the next
    /// setInfo call to treat the skin as changed.
    /// </summary>
    private int tempInnerCircleSkinIndex = -2;
    public void setInfo(int currentStation)
    {
        this.currentStation = currentStation;
        halka.GetComponent<MeshRenderer>().material = ColorManager.instance.getDisMaterial();
        innerCircle.StopRotation();
        this.outerCircle = this.outerCircleType1;
        innerCircle_slice_mesh_normal.gameObject.SetActive(false);
        innerCircle_slice_mesh_map.gameObject.SetActive(false);

        // Level / 10, wrapped over prefab count + 1. With 3 prefabs: level 57 gives 5 % 4 = 1, so
        // prefab 0; level 40 gives 4 % 4 = 0, so the built-in mesh.
        int index = (GameManager.instance.LEVEL / 10);
        index %= blockSkinsPrefabs.Count + 1;
        // On a changed index the cache is dropped, and the current ring is destroyed only when it
        // is an instantiated skin, never one of the two built-in meshes.
        if (index != tempInnerCircleSkinIndex)
        {
            tempInnerCircleSkin = null;
            if (innerCircle != null && innerCircle != innerCircle_slice_mesh_map && 
                innerCircle != innerCircle_slice_mesh_normal)
            {
                SplashParticleManager.instance.ResetSplashParticlesParentAsNull();
                Destroy(innerCircle.gameObject);
            }
        }
            
        if (GameManager.instance.isInMapMode())
        {
            if (index == 0)
            {
                innerCircle = innerCircle_slice_mesh_map;
            }
            else if (tempInnerCircleSkin == null)
            {
                GameObject skinObject = Instantiate(blockSkinsPrefabs[index - 1]);
                skinObject.transform.SetParent(transform);
                // Same orientation that arrangeBlocks later gives the inner ring in normal mode.
                skinObject.transform.localEulerAngles = new Vector3(180, 0, -90);

                innerCircle = skinObject.GetComponent<Blocks>();
            }
            else
            {
                innerCircle = tempInnerCircleSkin;
            }

            // Map mode does not record the skin in the cache and clears the cached index, so the
            // next call destroys this copy and instantiates a fresh one unless index is 0.
            tempInnerCircleSkinIndex = -2;
            innerCircle.SetTransformPositionAndScaleAfterInstantiate(true, this);
        }
        else
        {
            if (index == 0)
            {
                innerCircle = innerCircle_slice_mesh_normal;
            }
            else if(tempInnerCircleSkin == null)
            {
                GameObject skinObject = Instantiate(blockSkinsPrefabs[index - 1]);
                skinObject.transform.SetParent(transform);
                skinObject.transform.localEulerAngles = new Vector3(180, 0, -90);

                innerCircle = skinObject.GetComponent<Blocks>();
            }
            else
            {
                innerCircle = tempInnerCircleSkin;
            }

            // Recording skin and index here lets the next call with the same level band skip
            // Destroy and Instantiate.
            tempInnerCircleSkin = innerCircle;
            tempInnerCircleSkinIndex = index;

            innerCircle.SetTransformPositionAndScaleAfterInstantiate(false, this);
        }

        // From station 2 on, all three rings start hidden; startFanningInnerCircle turns inner and
        // outer back on after arranging them.
        if (currentStation >= 2)
        {
            innerCircle.gameObject.SetActive(false);
            outerCircle.gameObject.SetActive(false);
            bonusCircle.gameObject.SetActive(false);
        }

        if (GameManager.instance.isInBonusMode())
        {
            // Clearing the cached index makes the next setInfo call rebuild the skin, even for the
            // same level band.
            tempInnerCircleSkinIndex = -2;
            p1.sharedMaterial.mainTexture = ColorManager.instance.getTextureOfBonusLevel();
            bonusCircle.gameObject.SetActive(true);
        }
        else
        {
            bonusCircle.gameObject.SetActive(false);

            if (GameManager.instance.isInMapMode())
            {
                mapLevelMaterial.SetTexture("_FillTex", ColorManager.instance.getTextureOfMapLevel());
                // The imitator material copies the same fill texture as its main texture, so both
                // show the map picture.
                mapLevelImitatorMaterial.mainTexture = mapLevelMaterial.GetTexture("_FillTex");

                // Only direct children of the ring are visited. In paint mode each child with a
                // MeshRenderer must also have a TimeFillTrigger, or the Reset call fails on the
                // null result.
                foreach (Transform item in innerCircle.transform)
                {
                    if (item.GetComponent<MeshRenderer>() != null)
                    {
                        item.GetComponent<MeshRenderer>().sharedMaterial = mapLevelMaterial;

                        if (GameManager.PaintMode)
                        {
                            item.gameObject.GetComponent<TimeFillTrigger>().Reset();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lays out the parts for the current mode and recomputes remainingLife and partCount from the
    /// parts it shows.
    /// </summary>
    private void arrangeBlocks()
    {
        halka.SetActive(true);

        // Outer obstacle fill timers are reset before the layout, so every stage starts from an
        // empty fill.
        foreach (Transform child in outerCircle.transform)
        {
            TimeFillForOuterObstacles timeFill = child.GetComponent<TimeFillForOuterObstacles>();
            if (timeFill != null)
            {
                timeFill.Reset();
            }
        }

        if (GameManager.instance.isInBonusMode())
        {
            halka.SetActive(false);
            outerCircle.gameObject.SetActive(false);
            innerCircle.gameObject.SetActive(false);
            innerCircle.remainingLife = 0;
            innerCircle.partCount = 0;
            for (int i = 0; i < bonusCircle.transform.childCount; i++)
            {
                bonusCircle.transform.GetChild(i).gameObject.SetActive(false);
            }

            // The counters start at zero so the loop below can count the visible parts.
            bonusCircle.remainingLife = 0;
            bonusCircle.partCount = 0;
            bonusCircle.destroyedDiamondCount = 0;
            for (int i = 0; i < bonusCircle.transform.childCount; i++)
            {
                bonusCircle.transform.GetChild(i).gameObject.SetActive(false);
            }

            // Bonus info is applied before the loop that reads diamondIndexes from it.
            bonusCircle.setBonusStageInfo(GameManager.instance.getBonusStageInfo());

            for (int i = 0; i < bonusCircle.transform.childCount; i++)
            {
                // At most 36 parts are laid out; extra children stay hidden.
                if (i >= 36) break;
                bonusCircle.transform.GetChild(i).gameObject.SetActive(true);
                // Each whole part counts as one life. Its first child is the diamond, shown only
                // when the part's index is in diamondIndexes.
                if (!bonusCircle.transform.GetChild(i).gameObject.name.Contains("brokenParts"))
                {
                    bonusCircle.remainingLife++;
                    bonusCircle.partCount++;
                    if (bonusCircle.transform.GetChild(i).childCount > 0)
                    {
                        if (GameManager.instance.getBonusStageInfo().diamondIndexes.Contains(i))
                        {
                            bonusCircle.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
                        }
                        else
                        {
                            bonusCircle.transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
                        }
                    }
                }
                else if (bonusCircle.transform.GetChild(i).gameObject.name != "icSilindirType_36")
                {
                    bonusCircle.transform.GetChild(i).gameObject.SetActive(true);

                    foreach (Transform child in bonusCircle.transform.GetChild(i))
                    {
                        child.gameObject.SetActive(true);

                        foreach (Transform child1 in child)
                        {
                            child1.gameObject.SetActive(false);
                        }
                    }
                }
            }
            for (int i = 0; i < outerCircle.transform.childCount; i++)
            {
                outerCircle.transform.GetChild(i).gameObject.SetActive(false);
            }

            bonusCircle.transform.localEulerAngles = new Vector3(0, 0, -90);
            halka.GetComponent<MeshRenderer>().material = ColorManager.instance.getDisMaterial();

            // Direction is random, about half the time each way.
            bonusCircle.setCw(Random.Range(0, 2) == 0);
            bonusCircle.StartRotation(100f, GameManager.instance.getBonusStageInfo().movementType, 0);
            bonusCircle.StopRotation();
        }
        else
        {
            if (!GameManager.instance.isInBonusMode())
            {
                // Stations are 1-based: station 1 reads stages[0], so currentStation must be at
                // least 1.
                StageInfo stageInfo = GameManager.instance.getCurrentLevelInfo().stages[currentStation - 1];

                outerCircle.gameObject.SetActive(false);
                if (SettingsManager.instance != null)
                {
                    if (SettingsManager.instance.toggleCoveringObstacles.isOn)
                        outerCircle = outerCircleType1;
                    else
                        outerCircle = outerCircleType1;
                }
                else
                {
                    if (Values.USE_COVERING_OBSTACLE)
                        outerCircle = outerCircleType1;
                    else
                        outerCircle = outerCircleType1;
                }

                int innerCirclePartCount = 0;
                float outerCirclePartRotation = 0;
                int openedOuterCirclePartCount = 0;
                // Life and part counters restart at zero; the loop adds one per open whole part.
                innerCircle.remainingLife = 0;
                innerCircle.partCount = 0;

                innerCircle.setStageInfo(stageInfo);
                outerCircle.setStageInfo(stageInfo);

                for (int i = 0; i < innerCircle.transform.childCount; i++)
                {
                    if (i >= 36) break;
                    // A part is open unless its index is listed as closed. Closed parts are hidden
                    // and do not count toward life.
                    bool isOpen = !stageInfo.innerCircle_blockToBeClosedIndexes.Contains(i);
                    innerCircle.transform.GetChild(i).gameObject.SetActive(isOpen);
                    if (!innerCircle.transform.GetChild(i).gameObject.name.Equals("brokenParts"))
                    {
                        if (isOpen)
                        {
                            innerCircle.remainingLife++;
                            innerCircle.partCount++;
                        }

                        // In map mode the materials set in setInfo stay; otherwise parts alternate
                        // by index, even indexes Ic and odd ones Ic2.
                        if (!GameManager.instance.isInMapMode())
                        {
                            if (i % 2 == 0)
                            {
                                innerCircle.transform.GetChild(i).GetComponent<MeshRenderer>().material = ColorManager.instance.getIcMaterial();
                                if (GameManager.PaintMode)
                                {
                                    // In paint mode the gray-scale fill map goes on the material
                                    // instance, and the fill trigger restarts.
                                    innerCircle.transform.GetChild(i).GetComponent<MeshRenderer>().material.SetTexture("_FillMap", innerCircle.fillAnimationTextureGrayScale);
                                    innerCircle.transform.GetChild(i).GetComponent<TimeFillTrigger>().Reset();

                                }
                            }
                            else
                            {
                                innerCircle.transform.GetChild(i).GetComponent<MeshRenderer>().material = ColorManager.instance.getIc2Material();
                                if (GameManager.PaintMode)
                                {
                                    innerCircle.transform.GetChild(i).GetComponent<MeshRenderer>().material.SetTexture("_FillMap", innerCircle.fillAnimationTextureGrayScale);
                                    innerCircle.transform.GetChild(i).GetComponent<TimeFillTrigger>().Reset();

                                }
                            }
                        }
                    }
                    else
                    {
                        // A part named exactly brokenParts is always shown, with its children on
                        // and their children off, whatever the closed list says.
                        innerCircle.transform.GetChild(i).gameObject.SetActive(true);

                        foreach (Transform child in innerCircle.transform.GetChild(i))
                        {
                            child.gameObject.SetActive(true);

                            foreach (Transform child1 in child)
                            {
                                child1.gameObject.SetActive(false);
                            }
                        }
                    }
                }
                for (int i = 0; i < outerCircle.transform.childCount; i++)
                {
                    outerCircle.transform.GetChild(i).gameObject.SetActive(false);
                    // Every outer part is hidden first, then shown only if its index is listed as
                    // open. Each open part adds 360 / 24 = 15 degrees.
                    if (stageInfo.outerCircle_blockToBeOpenedIndexes.Contains(i))
                    {
                        outerCircle.transform.GetChild(i).GetComponent<MeshRenderer>().material = ColorManager.instance.getDisMaterial();
                        outerCircle.transform.GetChild(i).gameObject.SetActive(true);
                        outerCirclePartRotation += (360f/24f);
                        openedOuterCirclePartCount++;
                    }
                }
                
                innerCircle.transform.localEulerAngles = new Vector3(180, 0, -90);
                halka.GetComponent<MeshRenderer>().material = ColorManager.instance.getDisMaterial();

                // Even stations turn clockwise: station 1 gives false, station 2 gives true.
                innerCircle.setCw((currentStation % 2 == 0));
                innerCircle.StopRotation();

                // The sign of the outer speed sets the direction. A zero outer speed falls back to
                // the inner speed and gives counterclockwise.
                outerCircle.setCw((stageInfo.outerCircleSpeed > 0));
                outerCircle.StartRotation((stageInfo.outerCircleSpeed != 0) ? stageInfo.outerCircleSpeed : stageInfo.innerCircleSpeed, stageInfo.outerCircleMovementType,
                    openedOuterCirclePartCount != 0 ? outerCirclePartRotation/openedOuterCirclePartCount : innerCirclePartCount);
            }
        }
    }

    /// <summary>
    /// Arranges the parts, then starts fanning the bonus ring or the inner ring, depending on the
    /// mode.
    /// </summary>
    public void startFanningInnerCircle()
    {
        arrangeBlocks();
        innerCircle.gameObject.SetActive(true);
        outerCircle.gameObject.SetActive(true);

        if (SettingsManager.instance != null)
        {
            // Settings can hide the obstacles and the halka after arranging; bonus mode then hides
            // the halka again anyway.
            if (!SettingsManager.instance.shouldDisplayObstacles()) outerCircle.gameObject.SetActive(false);
            halka.SetActive(SettingsManager.instance.toggleForDisplayHalka.isOn);
        }
        if (GameManager.instance.isInBonusMode())
        {
            halka.SetActive(false);
            innerCircle.gameObject.SetActive(false);
            bonusCircle.startFanning();
        }
        else
        {
            bonusCircle.gameObject.SetActive(false);
            innerCircle.startFanning();
        }
        // With the whole-cylinder toggle off, this object is deactivated after the fanning call
        // has already run.
        if (SettingsManager.instance != null)
            if (!SettingsManager.instance.toggleForDisplayWholeCyclinder.isOn)
                gameObject.SetActive(false);
    }

    /// <summary>
    /// The isCw test and the child-count parity, read from GameManager's current block controller,
    /// decide the result. Traced: even count gives Ic2 and odd gives Ic, whichever way the ring
    /// turns.
    /// </summary>
    public Material getCurrentMaterial()
    {
        Material current = ColorManager.instance.getIcMaterial();
        if (!innerCircle.isCw)
        {
            if (GameManager.instance.getCurrentBlockController().innerCircle.transform.childCount % 2 == 0)
                {
                    current = ColorManager.instance.getIc2Material();
                }
        }
        else
        {
            current = ColorManager.instance.getIc2Material();
            if (GameManager.instance.getCurrentBlockController().innerCircle.transform.childCount % 2 == 1)
                {
                    current = ColorManager.instance.getIcMaterial();
                }
        }

        return current;
    }

    /// <summary>
    /// Reapplies the parity colors of arrangeBlocks to whole parts, with no 36-part limit, and the
    /// Dis material to every outer part and the halka.
    /// </summary>
    public void refreshMaterials()
    {
        for (int i = 0; i < innerCircle.transform.childCount; i++)
        {
            if (!innerCircle.transform.GetChild(i).gameObject.name.Contains("brokenParts"))
            {
                if (i % 2 == 0)
                {
                    innerCircle.transform.GetChild(i).GetComponent<MeshRenderer>().material = ColorManager.instance.getIcMaterial();
                }
                else
                {
                    innerCircle.transform.GetChild(i).GetComponent<MeshRenderer>().material = ColorManager.instance.getIc2Material();
                }
            }
        }
        for (int i = 0; i < outerCircle.transform.childCount; i++)
        {
            outerCircle.transform.GetChild(i).GetComponent<MeshRenderer>().material = ColorManager.instance.getDisMaterial();
        }

        halka.GetComponent<MeshRenderer>().material = ColorManager.instance.getDisMaterial();
    }

    public void insertGolds(GameObject goldGo)
    {
        // Needs at least 36 bonus parts, since one gold is placed under each of the first 36.
        if (bonusCircle != null && bonusCircle.transform.childCount >= 36)
        {
            for (int i = 0; i < 36; i++)
            {
                GameObject gold = Instantiate(goldGo);
                // Steps of 10 degrees cover the full circle: i = 9 gives -90, i = 35 gives -350.
                gold.transform.localEulerAngles = new Vector3(0, 0, -10 * i);
                // SetParent with one argument keeps the world rotation set just above, so the
                // local angle is adjusted relative to the part.
                gold.transform.SetParent(bonusCircle.transform.GetChild(i));
                gold.SetActive(true);
            }
        }
    }
}

/// <summary>
/// Serializable so Unity can save and show the stored start position and scale in the inspector.
/// </summary>
[System.Serializable]
public class BlockStartTransformInfo
{
    public Vector3 startLocalPos, startLocalScale; 
}

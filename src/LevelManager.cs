/*
 * Builds the lists of levels the game plays and hands one level at a time to GameManager. Start
 * fills wholeLevelList in a fixed order from the CustomStages pools. Some systems draw stages at
 * random with replacement. The system built by addNewLevelSystem instead walks shuffled copies of
 * the pools through the eIndex, mIndex and hIndex cursors, which every call shares. getLevelInfo
 * reads only what Start has built, so it must not run before this component's Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Outer index is the level system and inner index the level. Start appends to whatever the
    /// inspector already holds, and getLevelInfo reads it one past SELECTED_LEVEL_SYSTEM_INDEX.
    /// </summary>
    public List<LevelSystem> wholeLevelList;
    public CustomStages easyStages;
    public CustomStages mediumStages;
    public CustomStages hardStages;
    /// <summary>
    /// Each entry becomes one level of the first system built in Start.
    /// </summary>
    public CustomStages oldStages;
    public static LevelManager instance;

    /// <summary>
    /// A value of -1, or any value whose next index runs past wholeLevelList, selects system 0; any
    /// other value n selects system n + 1.
    /// </summary>
    [HideInInspector]    //hidden in inspector since it is only used in runtime
    public int SELECTED_LEVEL_SYSTEM_INDEX = -1;

    /// <summary>
    /// References to the asset lists, set in Start; the random pickers draw from these with
    /// replacement.
    /// </summary>
    List<StageInfo> easyStageList;
    List<StageInfo> mediumStageList;
    List<StageInfo> hardStageList;

    /// <summary>
    /// Consumed in order by the getNext methods; each is replaced by a fresh shuffle of its full
    /// pool when its cursor reaches the end.
    /// </summary>
    List<StageInfo> shuffledEasyStageInfoList;
    List<StageInfo> shuffledMediumStageInfoList;
    List<StageInfo> shuffledHardStageInfoList;

    /// <summary>
    /// The cursors start at 0 and are incremented before each read, so the first draw from a list
    /// returns element 1. They are never reset between systems.
    /// </summary>
    int eIndex, mIndex, hIndex;

    private void Awake()
    {
        // Set in Awake so other scripts can reach the manager, but the level lists are only filled
        // in Start.
        instance = this;
    }

    /// <summary>
    /// Builds every level system: system 0 from the old stages (getLevelInfo's -1, which endless
    /// mode chains), then the designed system, then nineteen generated systems, each a little
    /// harder than the last, so that every id in GameManager's adaptive list has a system of its own.
    /// </summary>
    void Start()
    {
        easyStageList = easyStages.stages;
        mediumStageList = mediumStages.stages;
        hardStageList = hardStages.stages;

        SetupOldLevels(0, oldStages.stages.Count - 1);
        addNewLevelSystem();

        // Seven steps from easiest to hardest. Indices i/3, (i+1)/3 and (i+2)/3 make the three
        // stage slots climb one step at a time, staggered. For i = 1 the slots are A, A, AB; for i
        // = 3 all are AB; for i = 18 all are C, and (18+2)/3 = 6 is the last valid index.
        StageHardness[] risingHardness = { StageHardness.A, StageHardness.AB, StageHardness.B, StageHardness.ABC,
            StageHardness.AC, StageHardness.BC, StageHardness.C };
        for (int i = 0; i < 19; i++)
        {
            SetupNewLevel(risingHardness[i / 3], risingHardness[(i + 1) / 3], risingHardness[(i + 2) / 3]);
        }
    }
    /// <summary>
    /// Builds a 100-level system. Levels 0–7 hold two random easy stages. Levels 8–99 use the given
    /// hardness for slots 1 and 2 and, half the time, slot 3. Picks are made with replacement, so
    /// one stage can repeat within a level.
    /// </summary>
    void SetupNewLevel(StageHardness stage1Hardness, StageHardness stage2Hardness, StageHardness stage3Hardness)
    {
        LevelSystem levelSystem = new LevelSystem();
        levelSystem.levelList = new List<LevelInfo>();

        for (int i = 0; i < 8; i++)
        {
            LevelInfo levelInfo = new LevelInfo();
            levelInfo.stages = new List<StageInfo>();
            levelInfo.stages.Add(GetLevelFromOneType(StageHardness.A));
            levelInfo.stages.Add(GetLevelFromOneType(StageHardness.A));
            levelSystem.levelList.Add(levelInfo);
        }

        for (int i = 8; i < 100; i++)
        {
            // The int overload excludes the upper bound, so this is 2 or 3 with equal odds.
            int stageCount = UnityEngine.Random.Range(2, 4);

            LevelInfo levelInfo = new LevelInfo();
            levelInfo.stages = new List<StageInfo>();
            levelInfo.stages.Add(GetStage(stage1Hardness));
            levelInfo.stages.Add(GetStage(stage2Hardness));
            if (stageCount == 3)
            {
                levelInfo.stages.Add(GetStage(stage3Hardness));
            }

            levelSystem.levelList.Add(levelInfo);
        }
        wholeLevelList.Add(levelSystem);
    }

    /// <summary>
    /// Routes a hardness by how many pools it names: one letter goes to one pool, two letters to a
    /// coin flip between two pools, and ABC to a one-in-three pick. Any other value logs an error
    /// and returns null.
    /// </summary>
    StageInfo GetStage(StageHardness stageHardness)
    {
        if (stageHardness == StageHardness.A || stageHardness == StageHardness.B || stageHardness == StageHardness.C)
        {
            return GetLevelFromOneType(stageHardness);
        }
        else if (stageHardness == StageHardness.AB || stageHardness == StageHardness.AC || stageHardness == StageHardness.BC)
        {
            return GetLevelFromTwoTypes(stageHardness);
        }
        else if (stageHardness == StageHardness.ABC)
        {
            return GetLevelFromThreeTypes(stageHardness);
        }
        else
        {
            Debug.LogError("yanlis bilgi");
            return null;
        }
    }

    StageInfo GetLevelFromOneType(StageHardness stageHardness)
    {
        if (stageHardness == StageHardness.A)
        {
            return easyStageList[UnityEngine.Random.Range(0, easyStageList.Count)];
        }
        else if (stageHardness == StageHardness.B)
        {
            return mediumStageList[UnityEngine.Random.Range(0, mediumStageList.Count)];
        }
        else if (stageHardness == StageHardness.C)
        {
            return hardStageList[UnityEngine.Random.Range(0, hardStageList.Count)];
        }
        else
        {
            Debug.LogError("yanlis bilgi");
            return null;
        }
    }

    /// <summary>
    /// Picks the pool first and then a stage in it, so each pool gets half the picks whatever its
    /// size. With 20 easy and 5 medium stages, AB gives each medium stage a 1-in-10 chance and each
    /// easy stage 1-in-40.
    /// </summary>
    StageInfo GetLevelFromTwoTypes(StageHardness stageHardness)
    {
        if (stageHardness == StageHardness.AB)
        {
            int random = UnityEngine.Random.Range(0, 2);
            if (random == 0)
            {
                return easyStageList[UnityEngine.Random.Range(0, easyStageList.Count)];
            }
            else
            {
                return mediumStageList[UnityEngine.Random.Range(0, mediumStageList.Count)];
            }
        }
        else if (stageHardness == StageHardness.AC)
        {
            int random = UnityEngine.Random.Range(0, 2);
            if (random == 0)
            {
                return easyStageList[UnityEngine.Random.Range(0, easyStageList.Count)];
            }
            else
            {
                return hardStageList[UnityEngine.Random.Range(0, hardStageList.Count)];
            }
        }
        else if (stageHardness == StageHardness.BC)
        {
            int random = UnityEngine.Random.Range(0, 2);
            if (random == 0)
            {
                return mediumStageList[UnityEngine.Random.Range(0, mediumStageList.Count)];
            }
            else
            {
                return hardStageList[UnityEngine.Random.Range(0, hardStageList.Count)];
            }
        }
        else
        {
            Debug.LogError("yanlis bilgi");
            return null;
        }
    }

    StageInfo GetLevelFromThreeTypes(StageHardness stageHardness)
    {
        if (stageHardness == StageHardness.ABC)
        {
            int random = UnityEngine.Random.Range(0, 3);
            if (random == 0)
            {
                return easyStageList[UnityEngine.Random.Range(0, easyStageList.Count)];
            }
            else if (random == 1)
            {
                return mediumStageList[UnityEngine.Random.Range(0, mediumStageList.Count)];
            }
            else
            {
                return hardStageList[UnityEngine.Random.Range(0, hardStageList.Count)];
            }
        }
        else
        {
            Debug.LogError("yanlis bilgi");
            return null;
        }
    }

    /// <summary>
    /// Both bounds are inclusive. Every level repeats one old stage twice, so the system has
    /// endIndex - startIndex + 1 levels, and an empty old list yields an empty system.
    /// </summary>
    void SetupOldLevels(int startIndex, int endIndex)
    {
        LevelSystem levelSystem = new LevelSystem();
        levelSystem.levelList = new List<LevelInfo>();

        for (int i = startIndex; i <= endIndex; i++)
        {
            LevelInfo levelInfo = new LevelInfo();
            levelInfo.stages = new List<StageInfo>();
            levelInfo.stages.Add(oldStages.stages[i]);
            levelInfo.stages.Add(oldStages.stages[i]);
            levelSystem.levelList.Add(levelInfo);
        }

        wholeLevelList.Add(levelSystem);
    }

    /// <summary>
    /// Builds a 33-level system: a fixed opening level, then four blocks of eight that bring in
    /// medium and then hard stages. Stages come from the shuffled lists, so none repeats until a
    /// list runs out.
    /// </summary>
    public void addNewLevelSystem()
    {
        LevelSystem levelSystem = new LevelSystem();
        levelSystem.levelList = new List<LevelInfo>();

        //first level is very easy
        LevelInfo firstLevelInfo = new LevelInfo();
        firstLevelInfo.stages = new List<StageInfo>();
        // Easy stages 0 and 1 are kept for this opener, so the easy asset needs at least two
        // stages; GetRange leaves them out of the first shuffle.
        firstLevelInfo.stages.Add(easyStages.stages[0]);
        firstLevelInfo.stages.Add(easyStages.stages[1]);
        levelSystem.levelList.Add(firstLevelInfo);

        shuffledEasyStageInfoList = easyStages.stages.GetRange(2, easyStages.stages.Count-2);
        // Sorting by a fresh Guid for each element gives a random order.
        shuffledEasyStageInfoList = shuffledEasyStageInfoList.OrderBy(a => System.Guid.NewGuid()).ToList();
        shuffledMediumStageInfoList = mediumStages.stages.OrderBy(a => System.Guid.NewGuid()).ToList();
        shuffledHardStageInfoList = hardStages.stages.OrderBy(a => System.Guid.NewGuid()).ToList();

        for (int i = 0; i < 8; i++)
        {
            LevelInfo levelInfo = new LevelInfo();
            levelInfo.stages = new List<StageInfo>();
            levelInfo.stages.Add(getNextStageInfoFromEasyShuffledList());
            levelInfo.stages.Add(getNextStageInfoFromEasyShuffledList());
            levelSystem.levelList.Add(levelInfo);
        }

        // Block two: two easy stages plus, half the time, a medium one.
        for (int i = 0; i < 8; i++)
        {
            int stageCount = UnityEngine.Random.Range(2, 4);

            LevelInfo levelInfo = new LevelInfo();
            levelInfo.stages = new List<StageInfo>();
            levelInfo.stages.Add(getNextStageInfoFromEasyShuffledList());
            levelInfo.stages.Add(getNextStageInfoFromEasyShuffledList());
            if (stageCount == 3)
            {
                levelInfo.stages.Add(getNextStageInfoFromMediumShuffledList());
            }

            levelSystem.levelList.Add(levelInfo);
        }

        // Block three: an easy stage, then one or two more slots, each easy or medium on its own
        // coin flip.
        for (int i = 0; i < 8; i++)
        {
            int stageCount = UnityEngine.Random.Range(2, 4);

            LevelInfo levelInfo = new LevelInfo();
            levelInfo.stages = new List<StageInfo>();
            levelInfo.stages.Add(getNextStageInfoFromEasyShuffledList());
            bool easyOrMedium = UnityEngine.Random.Range(0, 2) == 0;
            if (easyOrMedium)
            {
                levelInfo.stages.Add(getNextStageInfoFromEasyShuffledList());
            }
            else
            {
                levelInfo.stages.Add(getNextStageInfoFromMediumShuffledList());
            }
            if (stageCount == 3)
            {
                bool easyOrMedium2 = UnityEngine.Random.Range(0, 2) == 0;
                if (easyOrMedium2)
                {
                    levelInfo.stages.Add(getNextStageInfoFromEasyShuffledList());
                }
                else
                {
                    levelInfo.stages.Add(getNextStageInfoFromMediumShuffledList());
                }
            }

            levelSystem.levelList.Add(levelInfo);
        }

        // Block four: easy then medium, plus a hard stage half the time.
        for (int i = 0; i < 8; i++)
        {
            int stageCount = UnityEngine.Random.Range(2, 4);

            LevelInfo levelInfo = new LevelInfo();
            levelInfo.stages = new List<StageInfo>();
            levelInfo.stages.Add(getNextStageInfoFromEasyShuffledList());
            levelInfo.stages.Add(getNextStageInfoFromMediumShuffledList());
            if (stageCount == 3)
            {
                levelInfo.stages.Add(getNextStageInfoFromHardShuffledList());
            }
            levelSystem.levelList.Add(levelInfo);
        }

        wholeLevelList.Add(levelSystem);
    }



    /// <summary>
    /// At the end of the list it reshuffles all easy stages, including the two kept ones, and takes
    /// the cursor modulo the new length. With 12 easy stages the first list holds 10, so reaching
    /// 10 gives a 12-entry list read at index 10, then 11, and only 12 wraps to 0.
    /// </summary>
    StageInfo getNextStageInfoFromEasyShuffledList()
    {
        eIndex++;
        if (eIndex == shuffledEasyStageInfoList.Count)
        {
            shuffledEasyStageInfoList = easyStages.stages.OrderBy(a => System.Guid.NewGuid()).ToList();
        }
        eIndex = eIndex % shuffledEasyStageInfoList.Count;
        return shuffledEasyStageInfoList[eIndex];
    }

    /// <summary>
    /// Same scheme as the easy list, but the reshuffled list keeps its length, so reaching the end
    /// always wraps to index 0 of a new order.
    /// </summary>
    StageInfo getNextStageInfoFromMediumShuffledList()
    {
        mIndex++;
        if (mIndex == shuffledMediumStageInfoList.Count)
        {
            shuffledMediumStageInfoList = mediumStages.stages.OrderBy(a => System.Guid.NewGuid()).ToList();
        }
        mIndex = mIndex % shuffledMediumStageInfoList.Count;
        return shuffledMediumStageInfoList[mIndex];
    }

    StageInfo getNextStageInfoFromHardShuffledList()
    {
        hIndex++;
        if (hIndex == shuffledHardStageInfoList.Count)
        {
            shuffledHardStageInfoList = hardStages.stages.OrderBy(a => System.Guid.NewGuid()).ToList();
        }
        hIndex = hIndex % shuffledHardStageInfoList.Count;
        return shuffledHardStageInfoList[hIndex];
    }





    /// <summary>
    /// Picks the level for GameManager's current progress from the selected system. An out-of-range
    /// selection is written back as -1, so later calls also see system 0.
    /// </summary>
    public LevelInfo getLevelInfo()
    {
        if (SELECTED_LEVEL_SYSTEM_INDEX <= -1 || SELECTED_LEVEL_SYSTEM_INDEX + 1 >= wholeLevelList.Count)
        {
            SELECTED_LEVEL_SYSTEM_INDEX = -1;
        }

        LevelSystem selectedLevelSystem = wholeLevelList[SELECTED_LEVEL_SYSTEM_INDEX + 1];

        Debug.Log("get level info: " + (SELECTED_LEVEL_SYSTEM_INDEX + 1));
        Debug.Log(selectedLevelSystem.levelList.Count);

        // System 0 is indexed by GameManager.LEVEL, counted from 1.
        if (SELECTED_LEVEL_SYSTEM_INDEX == -1)
        {
            //this level index is a pure increasing number
            if (GameManager.instance.LEVEL > selectedLevelSystem.levelList.Count)
            {
                // Past the end, a system of 25 or more levels loops over indices 10–24. With 30
                // levels, LEVEL 31 gives (20 % 15) + 10 = 15, LEVEL 40 gives 24 and LEVEL 41
                // returns to 10. Shorter systems wrap to the start.
                if(selectedLevelSystem.levelList.Count >= 25)
                {
                    return selectedLevelSystem.levelList[((GameManager.instance.LEVEL - 11) % 15) + 10];
                }
                else
                {
                    return selectedLevelSystem.levelList[(GameManager.instance.LEVEL - 1) % selectedLevelSystem.levelList.Count];
                }
            }
            else
            {
                return selectedLevelSystem.levelList[(GameManager.instance.LEVEL - 1) % selectedLevelSystem.levelList.Count];
            }
        }
        else
        {
            // Other systems use GameManager's zero-based index, and past the end they restart half
            // way. With 100 levels, index 100 maps to 50, 120 to 70 and 150 to 0.
            int exactActualLevelIndex = GameManager.instance.getObstacleNormalLevelExactIndex();
            if (exactActualLevelIndex >= selectedLevelSystem.levelList.Count)
            {
                exactActualLevelIndex = ((selectedLevelSystem.levelList.Count / 2) + exactActualLevelIndex) % selectedLevelSystem.levelList.Count;
            }
            return selectedLevelSystem.levelList[exactActualLevelIndex];
        }


    }


}

/// <summary>
/// One entry of wholeLevelList: an ordered list of levels.
/// </summary>
[System.Serializable]
public class LevelSystem
{
    public List<LevelInfo> levelList;
}

/// <summary>
/// One level: the stages chosen for it, two or three in the generated systems.
/// </summary>
[System.Serializable]
public class LevelInfo
{
    public List<StageInfo> stages;
}

/// <summary>
/// The builders copy references, not values, so one StageInfo object can sit in many levels;
/// changing its fields at runtime changes all of them.
/// </summary>
[System.Serializable]
public class StageInfo
{
    public List<int> innerCircle_blockToBeClosedIndexes;
    public List<int> outerCircle_blockToBeOpenedIndexes;
    public float innerCircleSpeed;
    public float outerCircleSpeed;
    public MovementType innerCircleMovementType;
    public MovementType outerCircleMovementType;
    public int stageBallCount;
}

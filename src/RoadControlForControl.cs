/*
 * RoadControlForControl holds, for each sequence, level roads and endless roads. Outside
 * development mode, it hides every endless road at start and leaves the level roads unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RoadSequences
{
    public List<GameObject> roadsForLevels;
    public List<GameObject> roadsForEndless;
}

public class RoadControlForControl : MonoBehaviour
{

    public List<RoadSequences> roadsSequences;

    public bool developmentMode;

    // Use this for initialization
    void Start()
    {
        // In development mode nothing is hidden, so the endless roads keep their scene state.
        if (!developmentMode)
        {
            for (int i = 0; i < roadsSequences.Count; i++)
            {
                for (int j = 0; j < roadsSequences[i].roadsForEndless.Count; j++)
                {
                    roadsSequences[i].roadsForEndless[j].gameObject.SetActive(false);
                }
            }
        }
    }
}

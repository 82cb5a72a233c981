// Stand-in for the UNO shader package's helper component (UNOShaderHelper), not the real package:
// a plain stand-in that only holds the per-material animation data UNOShaderUVAnimate reads.

using System.Collections.Generic;
using UnityEngine;

public class UNOShaderHelper : MonoBehaviour
{
    /// <summary>One entry per material slot of the renderer.</summary>
    public List<UNOShaderHelperData> materialsList = new List<UNOShaderHelperData>();

    [System.Serializable]
    public class UNOShaderHelperData
    {
        public List<UNOShaderAnimData> animate = new List<UNOShaderAnimData>();

        [System.Serializable]
        public class UNOShaderAnimData
        {
            public enum AnimateUVs
            {
                Scroll,
                Rotate
            }

            public AnimateUVs AnimateUV = AnimateUVs.Scroll;

            /// <summary>Texture property whose offset Scroll moves.</summary>
            public string propertyName = "_MainTex";

            /// <summary>Current texture offset (Scroll).</summary>
            public Vector2 UVOffset;

            /// <summary>Offset change per second (Scroll).</summary>
            public Vector2 ScrollSpeed;

            /// <summary>True: change the renderer's own material copy; false: the shared material.</summary>
            public bool instantiate;

            /// <summary>Degrees per second (Rotate).</summary>
            public float RotateSpeed;

            /// <summary>Point the UVs turn about (Rotate).</summary>
            public Vector3 RotatePivot;

            /// <summary>Current angle in degrees (Rotate).</summary>
            public float UVRotate;

            /// <summary>Matrix property the rotation is written to (Rotate).</summary>
            public string matrix = "_UVMatrix";
        }
    }
}

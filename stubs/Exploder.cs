// Stand-in for the Exploder mesh-fracture package (Exploder.ExploderObject,
// Exploder.Utils.ExploderSingleton), not the real package: a plain stand-in. Nothing is fractured;
// ExplodeRadius counts the call and prints "[exploder] explode at (x, y, z)".
// Stand-in-only member: ExploderObject.count (the number of ExplodeRadius calls on that object).

using System.Globalization;
using UnityEngine;

namespace Exploder
{
    public class ExploderObject : MonoBehaviour
    {
        /// <summary>Stand-in-only record: how many times ExplodeRadius was called.</summary>
        public int count;

        void Awake()
        {
            Utils.ExploderSingleton.ExploderInstance = this;
        }

        void OnDestroy()
        {
            if (ReferenceEquals(Utils.ExploderSingleton.ExploderInstance, this))
            {
                Utils.ExploderSingleton.ExploderInstance = null;
            }
        }

        /// <summary>Explodes the objects around this object's position.</summary>
        public void ExplodeRadius()
        {
            count++;
            Vector3 p = transform.position;
            System.Console.WriteLine("[exploder] explode at ("
                + p.x.ToString("0.00", CultureInfo.InvariantCulture) + ", "
                + p.y.ToString("0.00", CultureInfo.InvariantCulture) + ", "
                + p.z.ToString("0.00", CultureInfo.InvariantCulture) + ")");
        }
    }
}

namespace Exploder.Utils
{
    public static class ExploderSingleton
    {
        /// <summary>The scene's ExploderObject, set in its Awake.</summary>
        public static ExploderObject ExploderInstance;
    }
}

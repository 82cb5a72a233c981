// Stand-in for Unity's UnityEngine.SceneManagement and UnityEngine.Analytics namespaces (not Unity):
// the game scripts only name them in using lines, so they are declared empty. An empty declaration is
// enough for a using line in the same compilation (src/ and stubs/ build as one assembly).
namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.Analytics
{
}

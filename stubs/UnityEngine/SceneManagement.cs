// Stands in for UnityEngine.SceneManagement, which some files import without using it (engine scenes are not written).
namespace UnityEngine.SceneManagement
{
    public struct Scene { }
}

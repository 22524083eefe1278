/*
 * Singleton holding a fixed map from integer keys to lists of string entries.
 */
using System.Collections.Generic;

public class ScenePreLoad : Singleton<ScenePreLoad>
{

    public Dictionary<int, List<string>> preloadMap = new Dictionary<int, List<string>>()
    {
        {1, new List<string>(){"1009"}},
        {2, new List<string>(){"smoke"}},
    };

}

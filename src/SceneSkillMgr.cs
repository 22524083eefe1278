/*
 * Spawns a scene-skill prefab whose asset and resource name are both the skill ID as text. An ID
 * of 0 means the scene has none.
 */
using UnityEngine;

public class SceneSkillMgr : Singleton<SceneSkillMgr>
{

    #region 
    public void LoadFrontBackground(int skillID)
    {
        if (skillID == 0)
        {
            return;
        }

        string assetName = skillID.ToString();
        string resName = assetName;

        Main.ResManager.LoadPrefab(assetName, resName, (objs) =>
        {
            if(objs.Length > 0)
            {
                GameObject go = GameObject.Instantiate(objs[0]) as GameObject;
                go.SetActive(true);
            }
        });
    }
    #endregion
}

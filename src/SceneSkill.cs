/*
 * On Awake, strips "(Clone)" from the object name and parses the rest as SceneSkillID, so a name
 * that is not numeric makes int.Parse throw.
 */
using UnityEngine;

/// <summary>
/// 场景技能
/// </summary>
public class SceneSkill : MonoBehaviour
{

    public int SceneSkillID;

    void Awake()
    {
        this.gameObject.name = this.gameObject.name.Replace("(Clone)", string.Empty);
        SceneSkillID = int.Parse(this.gameObject.name);
    }


}

/*
 * A MonoBehaviour with no behavior; its explicit constructor is empty.
 */
using UnityEngine;

public class ScenePropItem : MonoBehaviour {

    public ScenePropItem()
    {
      

    }
}

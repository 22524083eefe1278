using UnityEngine;

/// <summary>
/// A component without behaviour of its own: it only hosts coroutines for plain classes.
/// </summary>
public class emptyMono : MonoBehaviour
{
}

/*
 * Prop-table IDs of the pickups, passed to FloatItemManager.Float.
 */
using UnityEngine;
public class FloatItemID
{
    public const int AtkUp = 101;
    public const int HpAdd = 102;
    public const int Shield = 103;
    public const int Iron = 104;
    public const int Bomb = 105;
}

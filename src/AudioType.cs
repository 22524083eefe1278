// Sound ids UnionMgr plays by name: the "not enough" sound (SoundID.LackOfSth).
public enum AudioType
{
    diamond_not_enought = 23016,
}

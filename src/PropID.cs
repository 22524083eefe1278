/*
 * Fixed item IDs: two lists of ten consecutive IDs (110–119 and 120–129), plus the single IDs
 * 106–109 and 130. The lists are public, static and mutable, so a change affects every reader.
 */
using System.Collections.Generic;

public class PropID
{
    //休息时间
    public static List<int> StoryRelive = new List<int>()
    {
        110,111,112,113,114,115,116,117,118,119
    };

    public static List<int> ActivityRelive = new List<int>()
    {
        120,121,122,123,124,125,126,127,128,129
    };


    //改名
    public const int ChangeUserName = 106;
    
    //公会改名
    public const int ChangeUnionName = 107;
    //军团任务重置次数
    public const int UnionBossReAtk = 108;

    //军团战重置
    public const int UnionBattleReAtk = 109;
    
    //扫荡刷新
    public const int FeedClear = 130;
}

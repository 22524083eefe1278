/************************************************
 * 文件名          : SkillUpgradeBaseManager.cs
 * 生成时间        : 1/20/2017 2:19:13 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/

public class SkillUpgradeBase
{
	public readonly int SkillID; // "技能id
	public readonly int Lv; // "等级
	public readonly int GoldCoin; // "金币升级消耗
	public readonly int Diamond; // "钻石升级消耗
	public readonly string Remark; // "技能效果描述
	public readonly string UpRemark; // "技能升级描述（和下一级的技能比较）
	public readonly string Name; // "技能名称
	public readonly string Parameter; // "技能参数 "技能ID，伤害值，作用范围行，作用范围列
	public readonly string ActionName; // "播放动作名称
	public readonly int EffectID; // "技能特效ID
	public readonly int PreEffectID; // "技能前特效ID
	public readonly float Delay; // "技能释放时间延迟(特效时间)
	public readonly float ActionDelay; // "技能释放时间延迟(动作时间)
}

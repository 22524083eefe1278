/************************************************
 * 文件名          : BulletBaseManager.cs
 * Bullet rows, read by BulletManager.LoadBullet and Bullet.OnLoad/OnInit.
 ***********************************************/
using System.Collections.Generic;

public class BulletBase
{
	public readonly int ID; // 子弹ID
	public readonly string prefabName; // 预制名(包名同)
	public readonly string animationName; // 骨骼动画名
	public readonly float moveSpeed; // 速度
	public readonly int isHitDisappear; // 击中后消失 1是
	public readonly int bounceCount; // 反弹次数
	public readonly float traceDelta; // 追踪刷新间隔 0不追踪
	public readonly float traceTime; // 追踪时间
	public readonly int health; // 子弹生命
	public readonly float aliveTime; // 存活时间 0一直存在
	public readonly float rotateSpeed; // 转速
	public readonly float scaleSpeed; // 缩放速度
	public readonly int isRandomRotate; // 随机旋转 (速度取常量5..6)
	public readonly float exploreTime; // 爆炸时间
	public readonly int exploreSkillID; // 爆炸技能ID
	public readonly float laserUpdateTime; // 激光伤害间隔 0不是激光
	public readonly float laserWidth; // 激光宽
	public readonly string isLaserFollowOwner; // 激光跟随的发射点名 空不跟随
	public readonly List<int> followOwnerOffSet; // 跟随偏移 x,y
	public readonly float defaultHideTime; // 出现前隐藏时间
	public readonly float accSpeedx; // 加速度x
	public readonly float accSpeedy; // 加速度y
	public readonly int IsFollowDirecion; // 朝向运动方向 1是
	public readonly float swing; // 正弦摆幅
	public readonly float rate; // 正弦频率
	public readonly int damage; // 伤害
	public readonly int hitEffectID; // 击中特效
	public readonly int OverCharacter; // 层级在角色之上 1是
	public readonly int alarmSound; // 预警音效
	public readonly int IdleSound; // 飞行音效(循环)
	public readonly int fireSound; // 发射音效
	public readonly int hitSound; // 击中音效
	public readonly int bounsSound; // 反弹音效
	public readonly int ExploreSound; // 爆炸音效
}

public class BulletBaseManager: Singleton<BulletBaseManager>
{
	private Dictionary<string,BulletBase> m_dataList= new Dictionary<string, BulletBase>();
	private readonly long version = 131663775123500001;

	public BulletBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		string key = key1.ToString();
		if(key2 != -1) 
			key += key2.ToString();
		if(key3 != -1) 
			key += key3.ToString();
		if(key4 != -1) 
			key += key4.ToString();
		if (m_dataList.ContainsKey(key))
		{
			return m_dataList[key];
		}
		return null;
	}

	public bool Load(string path)
	{
		return TableUtility.instance.Load<BulletBase>(path, ref m_dataList, version.ToString());
	}
}

/// <summary>
/// Maps named sound effects and background music to integer ids, which callers pass instead of raw
/// numbers; the class holds only compile-time constants and has no behaviour. Names ending in BGM
/// hold music, and the rest name one-off effects for buttons, minigames, panels and battle events.
/// </summary>
public class SoundID
{
	/// <summary>
	/// Click shares 23013 with SelectRoleTipSound, so both names always play the same sound, and
	/// changing one value separates them.
	/// </summary>
	public const int Click              = 23013;
	public const int EatGold            = 23002;
	public const int Gold               = 23004;
	public const int Relive             = 23003;
	public const int Victory            = 23005;
	public const int Defeat             = 23006;
	public const int NormalVictory      = 23007;
	public const int MissionComplete    = 23008;
	public const int SkillUpgrade       = 23009;
	public const int Ready              = 23010;

	/// <summary>
	/// CG1_1 through CG4_1 take consecutive values from 24000 to 24006, so a new entry in this run
	/// needs an id outside the ones already taken.
	/// </summary>
	public const int CG1_1              = 24000;
	public const int CG1_2              = 24001;
	public const int CG2_1              = 24002;
	public const int CG2_2              = 24003;
	public const int CG3_1              = 24004;
	public const int CG3_2              = 24005;
	public const int CG4_1              = 24006;
	public const int SmallGameOver      = 23011;
	public const int SmallGameGain      = 23034;

	public const int EatClick           = 25008;
	public const int EatVictory         = 25009;
	public const int EatDefeat          = 25010;
	public const int EatTimeOut         = 25027;
	public const int EatBrag            = 25011;

	public const int DrawPetal          = 25000;
	public const int PetalLove          = 25001;
	public const int PetalUnlove        = 25002;
	/// <summary>
	/// PetalRight and PetalWrong reuse the values of SearchRight and SearchWrong (25020 and 25021),
	/// so the petal game and the search game share these two sounds.
	/// </summary>
	public const int PetalRight	        = 25020;
	public const int PetalWrong	        = 25021;
	public const int FlowerSmile        = 25029;
	public const int FlowerCry          = 25028;

	public const int ClickBird          = 25003;
	public const int BirdDrop           = 25004;
	public const int BirdCollide        = 25005;
	public const int FruitDrop          = 25006;
	public const int FruitBurst         = 25007;
	public const int FruitFail          = 25026;

	public const int SearchHatMove      = 25018;
	public const int SearchClick        = 25019;
	public const int SearchRight        = 25020;
	public const int SearchWrong        = 25021;

	public const int FeedDraw           = 25022;
	public const int FeedBeginRun       = 25023;
	public const int FeedRight          = 25025;
	public const int FeedWrong          = 25024;

    /// <summary>
    /// Every name ending in BGM, including BattleDyingBGM further down, uses a value between 10100
    /// and 10214.
    /// </summary>
    public const int ActivityBGM        = 10213;
	public const int EatBGM			    = 10208;
	public const int DrawBGM            = 10200;
	public const int FlapBGM            = 10209;
	public const int PickBGM            = 10201;
	public const int SearchBGM          = 10211; 
	public const int FeedBGM            = 10212;
    public const int LoginBGM           = 10100;
    public const int MainBGM            = 10101;



    /// <summary>
    /// LoginPanel_FallDown and MissionPanelShowSound both use 23012, and PanelOutBounsEffectSound
    /// shares 23014 with SelectSkillTipSound, so each pair plays one sound and editing either value
    /// splits it.
    /// </summary>
    public const int LoginPanel_FallDown    = 23012;
    public const int PanelOutBounsEffectSound    = 23014;
    public const int randomBtnSound = 23015;
    public const int BirdFlyIn = 20101;
    public const int BirdFlyOut = 20102;
    public const int CarSound = 20103;
    public const int DogSound = 20104;
    public const int CreateRoleEnter = 23036;//出场动画开始 
    public const int LockedSound = 23018;// 皮肤、角色没解锁
    public const int LackOfSth = 23016;// 能量、钻石、金币等不足的时候
    public const int LongPressTipSound = 23017;// 弹出长按提示的声音
    public const int UnlockSkillTipSound = 23019;//没解锁技能的声音 
    public const int SelectRoleTipSound = 23013;//选人过程中的声音 就是拖动那个
    public const int SelectSkillTipSound = 23014; // 技能面板 拖动的声音
    public const int UpgraedeSkillSound = 23020; // 技能  升级成功
    public const int BuySkillSuccesSound = 23021; // 技能 之前是解锁技能  现在是购买
    public const int MissionPanelShowSound = 23012; // 任务系统 任务面板出现
    public const int GetMissionRewardSound = 23022; // 领取任务奖励
    public const int GetGoldSound = 23024; //获得金币奖励声音

    public const int GetStrengthSound = 23023;//获得能量声音 

    public const int GetDiamondSound = 23025;//获得钻石声音
    public const int CheckBoxSound = 23026;//checkbox声音
    public const int ModifyNameSuccess = 23027;//昵称修改成功
    public const int SlidePanelSound = 23028;//滑动界面音效
    public const int GoldPackageExploreSound = 23029;//金币包爆炸音效
    public const int MonsterDeadExploreSound = 21092;//妖怪死亡爆炸音效
    public const int DyingElectricitySound = 23035;//濒死电流
    public const int BattleDyingBGM = 10214;//战斗场景濒死BGM
    public const int GetStarSound = 23032;//终局领取星星声音

    public const int GuideSlideSound = 23030;//引导界面伸缩声音
    public const int GuideClickSound = 23031;//引导音效



}

/// <summary>
/// The windows that WindowFactory creates by type; each member is named exactly as the window's
/// class, which is how the factory finds the class to build.
/// </summary>
public enum WindowType
{
    ActivityWindow,
    BattleWindow,
    BuyDiamondWindow,
    BuyGoldWindow,
    CGWindow,
    ChangeNameWindow,
    CreateRoleWindow,
    DrawWindow,
    EatWindow,
    FeedWindow,
    FlapWindow,
    GuideWindow,
    LoginWindow,
    MainWindow,
    MissionWindow,
    PickWindow,
    RankWindow,
    ReconnectWindow,
    ResultWindow,
    RuleWindow,
    SearchWindow,
    SelectRoleWindow,
    SelectStoryWindow,
    SettingWindow,
    SkillWindow,
    StoryWindow,
    TitleWindow,
    UnionBossRankWindow,
    UnionBossResultWindow,
    UnionWindow,
}

// A guild member's post (GuildMemberEntity.Type), as UnionMgr and UnionWindow test it.
public enum MemberType
{
    President = 1,
    VicePresident = 2,
    Member = 3,
}

// A guild member's post (GuildMemberEntity.Type); UnionMgr tests 1 president, 2 vice, 3 member.
public enum MemberType
{
    President = 1,
    VicePresident = 2,
    Member = 3,
}

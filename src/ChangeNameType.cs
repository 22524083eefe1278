// What ChangeNameWindow renames: the user's own name (prop 106 price) or the guild's (prop 107).
public enum ChangeNameType
{
    RoleName,
    UnionName,
}

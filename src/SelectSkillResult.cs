// Result of ResultSelectSkillContract.
public enum SelectSkillResult
{
    SUCCESS = 0,
    FAILED = 1,
}

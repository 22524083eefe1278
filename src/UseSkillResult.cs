// Result of ResultUseSkillContract.
public enum UseSkillResult
{
    SUCCESS = 0,
    NOT_HAS_ROLE = 1,
    NOT_ENOUGH = 2,
}

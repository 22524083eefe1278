/// <summary>
/// Marks the pooled skill components that SkillManager casts.
/// </summary>
public interface ISkill
{
}

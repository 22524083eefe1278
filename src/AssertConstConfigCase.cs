// ConstConfig keys named in code: Maze holds the stage id of the tutorial battle after the CG.
public enum AssertConstConfigCase
{
    Maze = 1,
}

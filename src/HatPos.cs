// A hat's place in the search game (x -390, 0, 390).
public enum HatPos
{
    Left = 0,
    Middle = 1,
    Right = 2,
}

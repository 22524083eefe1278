// The six games of ActivityWindow, in the order of its window list; ActivityBase ids are these plus one.
public enum ActivityType
{
    Eat = 0,
    Draw = 1,
    Flap = 2,
    Pick = 3,
    Search = 4,
    Feed = 5,
}

// The animals of the feed game, in the order of Aniamal's prefab names.
public enum AnimalType
{
    Cat = 0,
    Dog = 1,
    Pig = 2,
    Rabbit = 3,
}

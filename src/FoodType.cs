// The foods of the feed game, in the order of Food's sprite names; FeedWindow pairs each with the animal of the same value.
public enum FoodType
{
    Fish = 0,
    Bone = 1,
    Bun = 2,
    Carrot = 3,
}

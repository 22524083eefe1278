// The eat event's state from the server's replies (ResultStartEatBunContract.Result 0 ToEat, 1 Eaten, 2 NoEatTime).
public enum EatState
{
    NoEatTime = 0,
    ToEat = 1,
    Eaten = 2,
}

// The vegetables of the pick game.
public enum VegetableType
{
    Cauli = 0,
    Tomato = 1,
}

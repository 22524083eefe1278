/// <summary>
/// Sound ids named by kind; Sound_bomb plays as the boss falls into its dying phase.
/// </summary>
public enum SoundType
{
    Sound_bomb = 21091
}

/// <summary>
/// The three kinds of power-up that the boxes and their zones carry.
/// </summary>
public enum PowerUpType
{
    Slow,
    Fast,
    Random
}

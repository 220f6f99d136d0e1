/// <summary>
/// A zone as shots and boxes see it.
/// </summary>
public interface IPowerUpEffect
{
    PowerUpType GetPowerUpType();
    void SetType(PowerUpType powerType);
}

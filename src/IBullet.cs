using UnityEngine;

/// <summary>
/// A shot as the ships, walls and boxes see it.
/// </summary>
public interface IBullet
{
    void Shoot(int player, Vector2 direction);
    int GetOwner();
    void Destroy();
}

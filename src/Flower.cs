using UnityEngine;

/// <summary>
/// 玩家在星球上走过留下的花
/// </summary>
public class Flower : MonoBehaviour
{
    public SpriteRenderer SRenderer;
}

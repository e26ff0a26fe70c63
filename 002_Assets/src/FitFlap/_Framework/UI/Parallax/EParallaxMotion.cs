/// <summary>
/// Direction in which a parallax element scrolls.
/// </summary>
public enum EParallaxMotion
{
    Right,
    Left,
    Up,
    Down
}

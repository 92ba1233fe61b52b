namespace TorneMex
{
    /// <summary>
    /// Where a jack sits on the case. The driver may report positions beyond these six.
    /// </summary>
    public enum EIDTJackPosition
    {
        Rear = 1,
        Front,
        Left,
        Right,
        Top,
        Bottom
    }
}

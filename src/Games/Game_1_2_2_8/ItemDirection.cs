namespace Games.Game_1_2_2_8
{
    /// <summary>
    /// The directions in the order of PlayState.SetDirection. Answer buttons carry them as Id.
    /// </summary>
    public enum ItemDirection
    {
        Up,
        Right,
        Down,
        Left
    }
}

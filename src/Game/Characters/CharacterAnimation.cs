namespace Game.Characters
{
    /// <summary>
    /// The moods, from the lowest up. The names are the Animator's triggers.
    /// </summary>
    public enum CharacterAnimation
    {
        Verydepressed,
        Depressed,
        Stay,
        Happy,
        Exultancy
    }

    /// <summary>
    /// The parts, named as their prefabs under Characters/man/ and Characters/girl/.
    /// </summary>
    public enum BodyType
    {
        Head,
        Tors,
        Legs
    }
}

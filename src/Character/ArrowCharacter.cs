namespace Character
{
    /// <summary>
    /// The arrow prompt: its direction is set on the prefab.
    /// </summary>
    public class ArrowCharacter : BaseCharacter
    {
    }
}

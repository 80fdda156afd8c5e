namespace TordeLix.Domain
{
    /// <summary>
    /// How the camera shoots a dialogue
    /// </summary>
    public enum DialogueDirectingStyle
    {
        None,
        Alternating,
        RandomShots,
        TennisUmpire,
        Flythrough
    }
}

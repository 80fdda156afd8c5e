namespace SydaNex.Dialogues
{
    /// <summary>
    /// The mood of a dialogue line; the mood states of a character are named after these values
    /// </summary>
    public enum EmotionType
    {
        Neutral,
        Happy,
        Sad,
        Angry,
        Surprised
    }
}

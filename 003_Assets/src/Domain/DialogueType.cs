namespace TordeLix.Domain
{
    /// <summary>
    /// Dynamic dialogues leave the gameplay input on; static dialogues and cutscenes take it away
    /// </summary>
    public enum DialogueType
    {
        Dynamic,
        Static,
        Cutscene
    }
}

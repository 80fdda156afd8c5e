namespace TordeLix.Tasks
{
    /// <summary>
    /// The kinds of the journal tasks: talk tasks and the prop tasks (one per prop consumption)
    /// </summary>
    public enum TaskType
    {
        Unknown,
        Talk,
        Collect,
        Destroy,
        Craft
    }
}

using UnityEngine;

/// <summary>
/// The maxima of a story world's statistics: how many quests, tasks, fun facts and props there are to complete
/// </summary>
[CreateAssetMenu(fileName = "Statistics story", menuName = "SydaNex/Statistics story")]
public class StatisticsStoryDescriptor : ScriptableObject, IdProvider
{
    [SerializeField] private long _id;
    [SerializeField] private int _quests;
    [SerializeField] private int _tasks;
    [SerializeField] private int _facts;
    [SerializeField] private int _smashed;
    [SerializeField] private int _collected;
    [SerializeField] private int _crafted;

    public long Id => _id;
    public int Quests => _quests;
    public int Tasks => _tasks;
    public int Facts => _facts;
    public int Smashed => _smashed;
    public int Collected => _collected;
    public int Crafted => _crafted;
}

/*
 * Data row joining a quest to a dialogue by string values, with a Navigation object for each.
 */
#nullable disable

namespace WelbeNor.Database
{
    public partial class TaskTalk
    {
        public long Id { get; set; }
        public string Quest { get; set; }
        public string Dialogue { get; set; }

        public virtual Dialogue DialogueNavigation { get; set; }
        public virtual Quest QuestNavigation { get; set; }
    }
}

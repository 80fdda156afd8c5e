/*
 * Data row for a fact with a title, text and reference, tied to a topic by a string value and its
 * Navigation object.
 */
#nullable disable

namespace WelbeNor.Database
{
    public partial class FunFact
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Reference { get; set; }
        public string Topic { get; set; }

        public virtual Topic TopicNavigation { get; set; }
    }
}

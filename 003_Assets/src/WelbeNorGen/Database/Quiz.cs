/*
 * Data row for a quiz with a title, type, topic, order value and description, linked to its Topic
 * and QuizType objects.
 */
using System;

#nullable disable

namespace WelbeNor.Database
{
    public partial class Quiz
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string Topic { get; set; }
        public double? Seq { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// A nullable long rather than a bool, so readers must handle null as well as any number.
        /// </summary>
        public long? Published { get; set; }

        public virtual Topic TopicNavigation { get; set; }
        public virtual QuizType TypeNavigation { get; set; }
    }
}

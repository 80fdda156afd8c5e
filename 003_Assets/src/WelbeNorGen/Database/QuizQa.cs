/*
 * Data row for one quiz question with a correct answer, three wrong answers, a bonus, a follow-up
 * and a reference, linked to its topic and quiz type.
 */
using System;

#nullable disable

namespace WelbeNor.Database
{
    public partial class QuizQa
    {
        public long Id { get; set; }
        public string Question { get; set; }
        public string Correct { get; set; }
        public string Wrong1 { get; set; }
        public string Wrong2 { get; set; }
        public string Wrong3 { get; set; }
        /// <summary>
        /// Nullable, so a missing bonus stays null rather than 0.
        /// </summary>
        public long? Bonus { get; set; }
        public string Topic { get; set; }
        public string Type { get; set; }
        public string Followup { get; set; }
        public string Reference { get; set; }

        public virtual Topic TopicNavigation { get; set; }
        public virtual QuizType TypeNavigation { get; set; }
    }
}

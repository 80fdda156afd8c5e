/*
 * Lookup entity for a topic that gathers the fun facts, quiz questions, quizzes and worlds tied to
 * it.
 */
using System;
using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class Topic
    {
        /// <summary>
        /// Starts all four collections empty so callers can add items without a null check.
        /// </summary>
        public Topic()
        {
            FunFacts = new HashSet<FunFact>();
            QuizQas = new HashSet<QuizQa>();
            Quizzes = new HashSet<Quiz>();
            Worlds = new HashSet<World>();
        }

        public string Type { get; set; }

        public virtual ICollection<FunFact> FunFacts { get; set; }
        public virtual ICollection<QuizQa> QuizQas { get; set; }
        public virtual ICollection<Quiz> Quizzes { get; set; }
        public virtual ICollection<World> Worlds { get; set; }
    }
}

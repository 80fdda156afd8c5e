/*
 * Lookup entity for a quiz type, holding the questions and quizzes of that type in sets the
 * constructor starts empty.
 */
using System;
using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class QuizType
    {
        public QuizType()
        {
            QuizQas = new HashSet<QuizQa>();
            Quizzes = new HashSet<Quiz>();
        }

        public string Type { get; set; }

        public virtual ICollection<QuizQa> QuizQas { get; set; }
        public virtual ICollection<Quiz> Quizzes { get; set; }
    }
}

// Stand-in for Trivia Quiz Game's question and answer types: localized texts as QuizQuestionDescriptor builds them, read back by the quiz screens and analytics.
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace TriviaQuizGame.Types
{
    [Serializable]
    public class Question
    {
        [SerializeField] private long _id;
        [SerializeField] private LocalizedString _question;
        [SerializeField] private LocalizedString _followup;
        public Answer[] answers;
        public long bonus;

        public long Id => _id;
        public string question => _question?.GetLocalizedString();
        public string followup => _followup?.GetLocalizedString();

        public static Question Create(long id, LocalizedString question, Answer[] answers, LocalizedString followup)
        {
            return new Question
            {
                _id = id,
                _question = question,
                answers = answers,
                _followup = followup,
            };
        }
    }

    [Serializable]
    public class Answer
    {
        [SerializeField] private int _id;
        [SerializeField] private LocalizedString _answer;
        public bool isCorrect;

        public int Id => _id;
        public string answer => _answer?.GetLocalizedString();

        public static Answer Create(int id, LocalizedString answer, bool isCorrect)
        {
            return new Answer
            {
                _id = id,
                _answer = answer,
                isCorrect = isCorrect,
            };
        }
    }
}

namespace TriviaQuizGame.Gameplay
{
}

namespace TriviaQuizGame.ScriptableObjects
{
}

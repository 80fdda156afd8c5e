/*
 * Describes one quiz question asset and builds every localization key it uses from its id, in the
 * form QUIZ_{id}_SUFFIX. Initialize fills the whole asset from plain strings. It creates one
 * LocalizedString per text under its key, wraps the four answers and the follow-up into a
 * Question, and then sets the topic, type and reference. Because each key method reads _id, and
 * TypeKey reads _type, Initialize assigns those fields before it asks for the matching keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using SydaNex.Quiz;
using TordeLix.Editor.Util;
using TriviaQuizGame.Types;

namespace TordeLix.ScriptableObjects
{
	public class QuizQuestionDescriptor : ScriptableObject, IdProvider
	{
		[SerializeField] private long _id;
		[SerializeField] private Question _question;
		[SerializeField] private long _bonus;
		[SerializeField] private LocalizedString _topic;
		[SerializeField] private QuizType _type;
		[SerializeField] private LocalizedString _typeString;
		[SerializeField] private string _reference;
		
		public long Id => _id;
		public Question Question => _question;
		public long Bonus => _bonus;
		public string Topic => _topic?.GetLocalizedString();
		public QuizType Type => _type;
		public string TypeString => _typeString?.GetLocalizedString();
		public string Reference => _reference;

		private const string QUIZ = "QUIZ";
		private const string TITLE = "TITLE";
		private const string ANSWER = "ANSWER";
		private const string FOLLOWUP = "FOLLOWUP";
		private const string TYPE = "TYPE";
		private const string DESCRIPTION = "DESCRIPTION";
		private const string QUESTION = "QUESTION";
		private const string REFERENCE = "REFERENCE";
		
		/// <summary>
		/// For id 7, the results are "QUIZ_7_TITLE" and "QUIZ_7_DESCRIPTION".
		/// </summary>
		public string TitleKey() { return $"{QUIZ}_{_id}_{TITLE}"; }
		public string DescriptionKey() { return $"{QUIZ}_{_id}_{DESCRIPTION}"; }

		public string TypeKey()
		{
			return $"QUIZ_TYPE_{_type.ToString()}";
		}
		public string QuestionKey()
		{
			return $"{QUIZ}_{_id}_{QUESTION}";
		}
	
		/// <summary>
		/// Maps each answer slot to its suffix. For id 7, Wrong2 gives "QUIZ_7_WRONG2". A value
		/// outside the four cases leaves the suffix empty and gives "QUIZ_7_".
		/// </summary>
		public string AnswerKey(AnswerType answerType)
		{
			string type = "";
			switch (answerType)
			{
				case AnswerType.Correct:
					type = "CORRECT";
					break;
				case AnswerType.Wrong1:
					type = "WRONG1";
					break;
				case AnswerType.Wrong2:
					type = "WRONG2";
					break;
				case AnswerType.Wrong3:
					type = "WRONG3";
					break;
			}
			return $"{QUIZ}_{_id}_{type}";
		}
	
		public string FollowupKey()
		{
			return $"{QUIZ}_{_id}_{FOLLOWUP}";
		}

		public static string TopicKey(string topic)
		{
			return $"QUIZ_TOPIC_{topic}";
		}

		public void Initialize(long id, string question, string correct, string wrong1, string wrong2, string wrong3, long bonus,
			string topic, QuizType type, string followup, string reference)
		{
			// Must come first, because every key built below reads _id.
			_id = id;
			
			LocalizedString questionLocalized = LocalizationUtilGame.CreateLocalizedString(QuestionKey(), question);
			LocalizedString correctAnswer = LocalizationUtilGame.CreateLocalizedString(AnswerKey(AnswerType.Correct), correct);
			LocalizedString wrongAnswer1 = LocalizationUtilGame.CreateLocalizedString(AnswerKey(AnswerType.Wrong1), wrong1);
			LocalizedString wrongAnswer2 = LocalizationUtilGame.CreateLocalizedString(AnswerKey(AnswerType.Wrong2), wrong2);
			LocalizedString wrongAnswer3 = LocalizationUtilGame.CreateLocalizedString(AnswerKey(AnswerType.Wrong3), wrong3);
			Answer[] allAnswers = PrepareAnswers(correctAnswer, wrongAnswer1, wrongAnswer2, wrongAnswer3);
			LocalizedString followupLocalized = LocalizationUtilGame.CreateLocalizedString(FollowupKey(), followup);
			// Question.Create receives the answers from PrepareAnswers in the fixed order correct,
			// wrong1, wrong2, wrong3.
			_question = Question.Create(id, questionLocalized, allAnswers, followupLocalized);
			_question.bonus = bonus;
			// The bonus is stored twice, on the Question and on this asset. A later change must
			// update both.
			_bonus = bonus;

			// The topic key is built from the raw topic text, so each distinct topic text gets its
			// own key.
			_topic = LocalizationUtilGame.CreateLocalizedString(TopicKey(topic), topic);
			_type = type;

			string typeString = "";

			// Any type other than FunFact, Story or All leaves the text empty.
			switch (type)
			{
				case QuizType.FunFact:
					typeString = "Fun fact";
					break;
				case QuizType.Story:
					typeString = "Story";
					break;
				case QuizType.All:
					typeString = "All";
					break;
			}

			// TypeKey reads _type, which was assigned above.
			_typeString = LocalizationUtilGame.CreateLocalizedString(TypeKey(), typeString);
			_reference = reference;
		}

		/// <summary>
		/// Answer ids 0 to 3 follow the slot order, and only id 0 is marked correct.
		/// </summary>
		private Answer[] PrepareAnswers(LocalizedString answerCorrect, LocalizedString answerWrong1, LocalizedString answerWrong2, LocalizedString answerWrong3)
		{
			List<Answer> answers = new List<Answer>()
			{
				Answer.Create(0, answerCorrect, true),
				Answer.Create(1, answerWrong1, false),
				Answer.Create(2, answerWrong2, false),
				Answer.Create(3, answerWrong3, false),
			};
			return answers.ToArray();
		}

		public enum AnswerType
		{
			Correct,
			Wrong1,
			Wrong2,
			Wrong3,
		}
	}
}

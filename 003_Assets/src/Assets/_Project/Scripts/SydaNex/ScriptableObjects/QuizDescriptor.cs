/*
 * Describes one quiz asset: its id, type, localized texts, question assets, sort sequence and
 * published flag. It also builds the localization keys for the quiz from the id and type. The text
 * properties resolve their LocalizedString on every read and return null when the reference is
 * null.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using SydaNex.Quiz;
using TriviaQuizGame.Types;

namespace TordeLix.ScriptableObjects
{
	public class QuizDescriptor : ScriptableObject, IdProvider
	{
		[SerializeField] private long _id;
		[SerializeField] private QuizType _type;
		[SerializeField] private LocalizedString _typeString;
		[SerializeField] private LocalizedString _title;
		[SerializeField] private LocalizedString _topic;
		[SerializeField] private LocalizedString _description;
		[SerializeField] private QuizQuestionDescriptor[] _questionDescriptors;
		[SerializeField] private double _seq;
		[SerializeField] private bool _published;
		/// <summary>
		/// Serialized but hidden in the Inspector, so it is set from code rather than by hand.
		/// </summary>
		[HideInInspector] public string ScenePath;
		

		public long Id => _id;
		public QuizType Type => _type;

		public string TypeString => _typeString?.GetLocalizedString();
		public string Title => _title?.GetLocalizedString();
		public string Topic => _topic?.GetLocalizedString();
		public string Description => _description?.GetLocalizedString();
		/// <summary>
		/// Exposes the reference itself, for callers that need it rather than a resolved string.
		/// </summary>
		public LocalizedString DescriptionLocalized => _description;
		public QuizQuestionDescriptor[] QuestionDescriptors => _questionDescriptors;
		public double Seq => _seq;
		public bool Published => _published;
		

		private const string QUIZ = "QUIZ";
		private const string TITLE = "TITLE";
		private const string TYPE = "TYPE";
		private const string DESCRIPTION = "DESCRIPTION";
		/// <summary>
		/// The key is built from the id. For id 42, the result is "QUIZ_42_TITLE". Question
		/// descriptors use the same "QUIZ_{id}_" prefix, so their ids share this key space.
		/// </summary>
		public string TitleKey() { return $"{QUIZ}_{_id}_{TITLE}"; }
		public string DescriptionKey() { return $"{QUIZ}_{_id}_{DESCRIPTION}"; }

		/// <summary>
		/// Uses the enum member name, so QuizType.FunFact becomes "QUIZ_TYPE_FunFact".
		/// </summary>
		public string TypeKey()
		{
			return $"QUIZ_TYPE_{_type.ToString()}";
		}

		/// <summary>
		/// Static because the key depends only on the raw topic text. "Space" becomes
		/// "QUIZ_TOPIC_Space".
		/// </summary>
		public static string TopicKey(string topic)
		{
			return $"QUIZ_TOPIC_{topic}";
		}
		
		private void Start()
		{
		}

		private void Update()
		{
		}
	}
}

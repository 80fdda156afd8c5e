namespace SydaNex.Quiz
{
    /// <summary>
    /// What a quiz (or a question) is about: the fun facts, the story, or both
    /// </summary>
    public enum QuizType
    {
        FunFact,
        Story,
        All
    }
}

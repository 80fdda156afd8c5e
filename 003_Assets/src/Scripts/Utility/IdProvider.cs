/// <summary>
/// Anything that carries the numeric id it was imported with (worlds, quizzes, questions, dialogues, tasks, characters...)
/// </summary>
public interface IdProvider
{
    long Id { get; }
}

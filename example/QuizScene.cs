// QuizScene: the quiz scene (the ScenePath of a published quiz): the trivia game on the quiz's descriptor, QuizManager, the quiz pause menu
// (continue, quiz journal with statistics and unlocked questions, restart and exit confirmations) and its pause key (press Pause); command `answer`.
using System;
using System.Globalization;
using System.Linq;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Melee;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Input;
using SydaNex.Managers;
using SydaNex.UI;
using TordeLix.ScriptableObjects;
using TriviaQuizGame;
using TriviaQuizGame.Types;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using MenuType = SydaNex.UI.MenuScreen.MenuType;
using static SceneParts;

public static class QuizScene
{
    public const string Path = "Assets/Scenes/Quizzes/Quiz1.unity";
    // The quiz asset this scene's trivia game is set up with (its descriptor's ScenePath is Path).
    public const string QuizAsset = "Addressables/Quizzes/Quiz1";

    public static void Register()
    {
        EngineHost.RegisterScene(Path, Build);
        Commands.Add("answer", Answer, "answer <index or answer text>: choose an answer of the quiz question on screen (no argument: show the question)");
    }

    static void Build()
    {
        QuizDescriptor quiz = (QuizDescriptor)StandInSerializer.LoadAsset(QuizAsset, typeof(QuizDescriptor));

        Transform prefabs = Menus.PrefabHolder();
        Transform canvas = Menus.Canvas();

        // The trivia game and the project's listener of its events.
        GameObject game = Layout.Object("Quiz");
        Layout.Add<TQGGameController>(game, ("quizDescriptor", quiz));
        Layout.Add<QuizManager>(game, ("_quizDescriptor", quiz));

        // The pause menu: its own menu manager with the quiz pause screen, the quiz journal screens and the confirmations.
        GameObject pause = Layout.Object("PauseMenu", canvas);
        pause.SetActive(false);
        Layout.Add<MenuManager>(pause);
        InputActionAsset input = Resources.Load<InputActionAsset>(InputManager.INPUT_PATH);
        InitUIQuiz init = Layout.Add<InitUIQuiz>(canvas.gameObject, ("_pauseMenu", pause),
            ("_gameplayMap", Map(input, "Gameplay")), ("_uiMap", Map(input, "UI")));

        MenuScreen main = Menus.Screen(pause.transform, "QuizPauseMenu", MenuType.Main, true, "Pause");
        main.gameObject.SetActive(true);
        Button resume = Menus.Button(main.transform, "Continue", "Continue");
        Button journal = Menus.Button(main.transform, "Journal", "Journal");
        Button restart = Menus.Button(main.transform, "Restart", "Restart");
        Button exit = Menus.Button(main.transform, "Exit", "Exit");
        Menus.First(main, resume);
        Layout.Add<ControllerQuizPauseMenu>(main.gameObject, ("_buttonContinue", resume), ("_buttonJournal", journal),
            ("_buttonRestart", restart), ("_buttonExit", exit), ("_initUI", init));

        Menus.QuizJournal(pause.transform, prefabs);
        // the statistics menu is world-space UI that turns to the scene's camera
        MainScene.Camera();
        Layout.Add<UILookAtCamera>(pause.transform.Find("QuizStatisticsMenu").gameObject);

        Menus.Confirmations(pause.transform, "Restart the quiz?", "Exit to the main menu?");

        // The pause key: the quiz keeps the UI map on (InitUIQuiz enables it), its Pause action opens and closes the pause menu.
        GameObject key = Layout.Object("Pause Key");
        Layout.Add<Trigger>(key, ("m_TriggerEvent", new EventInputAction(input, "UI", "Pause")),
            ("m_Instructions", new InstructionList(Call(_ => init.TogglePauseMenu()))));

        Layout.Activate(game);
        Layout.Activate(canvas.gameObject);
        Layout.Activate(key);
    }

    // A person reads the question and clicks one of the answers shown (by its position or by its text).
    static void Answer(string[] args)
    {
        TQGGameController game = UnityEngine.Object.FindObjectOfType<TQGGameController>();
        if (game == null)
        {
            throw new Commands.CommandException("no quiz in this scene");
        }
        if (args.Length > 0)
        {
            Answer[] answers = game.CurrentAnswers;
            string text = string.Join(" ", args);
            int index = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number)
                ? number
                : Array.FindIndex(answers, a => string.Equals(a.answer, text, StringComparison.OrdinalIgnoreCase));
            if (!game.Answer(index))
            {
                throw new Commands.CommandException(!game.IsPlaying ? "the quiz is over"
                    : Time.timeScale == 0f ? "the game is paused"
                    : $"no answer '{text}' (answers 0..{answers.Length - 1})");
            }
        }
        ShowQuestion(game);
    }

    static void ShowQuestion(TQGGameController game)
    {
        if (game.IsPlaying)
        {
            Console.WriteLine($"question {game.QuestionIndex + 1}/{game.QuestionCount}: {game.CurrentQuestion.question}");
            Answer[] answers = game.CurrentAnswers;
            for (int i = 0; i < answers.Length; i++)
            {
                Console.WriteLine($"  {i}: {answers[i].answer}");
            }
            Console.WriteLine($"lives {game.Lives}, points {game.Points}");
        }
        else
        {
            Console.WriteLine($"quiz {(game.IsVictory ? "won" : game.IsGameOver ? "lost" : "not started")}: lives {game.Lives}, points {game.Points}");
        }
    }
}

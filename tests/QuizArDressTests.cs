/*
 * Drives the quiz, the AR head-tracking scene and the dressing room through typed commands, then
 * checks what each leaves behind: per-quiz statistics and journal lists, pause behaviour, head
 * angles and model placement, and the character on show. Every test boots a fresh game. Quiz tests
 * go through the main menu; the AR and dressing-room tests load their scene by path straight after
 * the splash wait. The shared command arrays are replayed in order, so ToQuiz must run before Win
 * or Restart, and Win's answers must follow the order in which the quiz asks its questions.
 */
using System.Linq;
using GameCreator.Runtime.Common;
using SydaNex.AR;
using SydaNex.AR.UI;
using SydaNex.Managers;
using SydaNex.Save;
using TMPro;
using ToonTeens;
using TriviaQuizGame;
using UnityEngine;
using Xunit;

public class QuizArDressTests
{
    /// <summary>
    /// Opens the first quiz of the list, starts it and waits five seconds so the first question is
    /// up before any answer is typed.
    /// </summary>
    static readonly string[] ToQuiz = { "click Play", "click QuizMode", "click \"ListButton(Clone)\"", "click QuizStart", "wait 5" };
    /// <summary>
    /// Six answers for one winning run: the statistics below expect five right and one wrong, and
    /// the giraffe question is the one missing from the unlocked list.
    /// </summary>
    static readonly string[] Win = { "answer \"Carbon dioxide\"", "answer \"The roots\"", "answer \"The giraffe\"", "answer \"A butterfly\"", "answer \"The glass bin\"", "answer \"Hundreds of years\"" };
    /// <summary>
    /// Restarts from the pause menu through its confirmation and waits for the new run, which
    /// counts as a new play on the statistics screen.
    /// </summary>
    static readonly string[] Restart = { "press Pause", "click Restart", "click RestartYes", "wait 5" };

    /// <summary>
    /// Read fresh on each use from the game manager, so it always reflects the last played player's
    /// current statistics.
    /// </summary>
    static StatisticsData Stats => GameManager.Instance.GlobalData.LastCeprkanPlayer.StatisticsData;

    static TQGGameController Game => Object.FindObjectOfType<TQGGameController>();

    static string Value(string statistic) => Play.Find<TextMeshProUGUI>(statistic + "Value").text;

    /// <summary>
    /// Single() fails the test unless exactly one character model sits under the dressing room, so
    /// every swap must replace the previous model rather than add one.
    /// </summary>
    static TTPrefabMaker Shown => Object.FindObjectOfType<TTDressingRoom>().GetComponentsInChildren<TTPrefabMaker>().Single();

    /// <summary>
    /// Boots without the menu, loads the AR scene, feeds the given landmark pose and runs 60 frames
    /// before returning the tracker's shared instance.
    /// </summary>
    static HolisticLandmarkHeadData Head(string landmarks)
    {
        Play.Boot();
        Play.Do("wait 4", "scene " + ARScene.Path, "landmarks " + landmarks, "frames 60");
        return HolisticLandmarkHeadData.Instance;
    }

    /// <summary>
    /// Boots, waits past the splash and loads the dressing-room scene directly, skipping the main
    /// menu.
    /// </summary>
    static TTDressingRoom DressingRoom()
    {
        Play.Boot();
        Play.Do("wait 4", "scene " + DressingRoomScene.Path);
        return Object.FindObjectOfType<TTDressingRoom>();
    }

    [Fact]
    public void QuizWinWritesStatisticsAndUnlocksAnsweredQuestionsByTopic()
    {
        Play.ToMainMenu();
        Play.Do(ToQuiz);
        Play.Do(Win);

        StatisticsDataQuiz quiz = Stats.Quiz(Game.quizDescriptor.Id);
        Assert.True(Game.IsVictory);
        // One start, one victory, no loss, five right and one wrong; the highscore and the score
        // sum are both 50 after a single play.
        Assert.Equal((1, 1, 0, 5, 1, 50f, 50f), (quiz.Started, quiz.Victories, quiz.Losses, quiz.CorrectAnswers, quiz.WrongAnswers, quiz.Highscore, quiz.Scores));
        // The stored duration must be over a second and equal to the controller's own timer, not a
        // separately measured value.
        Assert.True(quiz.DurationSeconds > 1 && quiz.DurationSeconds == Game.PlayDurationSeconds);
        // One finished quiz out of all the quizzes the Game Descriptor lists; with four quizzes,
        // for example, this would be 0.25.
        Assert.Equal(1f / GameManager.Instance.GameDescriptor.QuizDescriptors.Length, Stats.QuizProgress);

        Play.Do("press Pause", "click Journal", "click UnlockedQuestions");
        Transform list = Play.Find<Transform>("UnlockedQuestionsList");
        // Topic headers come first, each followed by its unlocked questions, and the back button
        // is the list's last child.
        Assert.Equal(new[] { "Animals", "What does a caterpillar turn into?", "Plants", "What gas do plants take in from the air to make their food?",
            "Which part of a plant takes up water from the soil?", "Recycling", "Which bin does an empty glass bottle go into?",
            "How long does a plastic bottle take to break down in nature?", "UnlockedQuestionsBack" },
            Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).name));
        // Child 1 is the first question entry; its text holds the right answer, then the follow-up
        // in parentheses on a new line.
        Assert.Contains(list.GetChild(1).GetComponentsInChildren<TextMeshProUGUI>(), t => t.text == "A butterfly\n(Inside its chrysalis the caterpillar's body is rebuilt into a butterfly.)");
    }

    [Fact]
    public void QuizPauseFreezesTimeAndRefusesAnswersUntilContinue()
    {
        Play.ToMainMenu();
        Play.Do(ToQuiz);
        Play.Do("answer \"Carbon dioxide\"", "press Pause");
        // Taken just after pausing, so the three-second wait that follows must leave it unchanged.
        double played = Game.PlayDurationSeconds;
        Play.Do("wait 3");

        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioManager.Instance.Volume.SoundEffects);
        Assert.True(GameObject.Find("PauseMenu") != null);
        // While paused, the answer command fails and nothing is recorded.
        Assert.False(Commands.Run("answer 0"));
        Assert.Equal((1, 1, 0), (Game.QuestionIndex, Stats.Quiz(1).CorrectAnswers, Stats.Quiz(1).WrongAnswers));
        Assert.Equal(played, Game.PlayDurationSeconds);

        Play.Do("click Continue", "answer \"The roots\"");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameObject.Find("PauseMenu") == null);
        Assert.Equal((2, 2), (Game.QuestionIndex, Stats.Quiz(1).CorrectAnswers));
        // The pause key backs out of the journal and the menus under it; the quiz's own pause menu
        // object must still exist afterwards.
        Play.Do("press Pause", "click Journal", "press Pause", "press Pause");
        Assert.NotNull(GameObject.Find("QuizPauseMenu"));
    }

    // After a win and then a loss, or a restart in the middle of a quiz (early exit): the sums over plays on the statistics screen.
    [Theory]
    [InlineData(true, "50% (1/2)", "56% (5/9)", "2", "0% (0/2)", "25")]
    [InlineData(false, "100% (1/1)", "71% (5/7)", "3", "67% (2/3)", "50")]
    public void QuizStatisticsScreenSumsPlays(bool lose, string winRatio, string correct, string timesPlayed, string earlyExit, string average)
    {
        Play.ToMainMenu();
        Play.Do(ToQuiz);
        Play.Do(Win);
        Play.Do(Restart);
        // Lose row: three more answers, none counted right, end the second play. The other row
        // answers once and then restarts again.
        Play.Do(lose ? new[] { "answer Oxygen", "answer \"The leaves\"", "answer \"The giraffe\"" } : new[] { "answer Oxygen" });
        if (!lose)
        {
            Play.Do(Restart);
        }
        Play.Do("press Pause", "click Journal", "click QuizStatistics");

        // Lose row: 5 right of 6 + 3 answers gives 5/9, and the average 25 is (50 + 0) / 2.
        // Restart row: three plays, two left early (2/3); only the finished one enters the win
        // ratio 1/1 and the average 50.
        Assert.Equal((winRatio, correct, timesPlayed, earlyExit, average), (Value("WinRatio"), Value("CorrectAnswers"), Value("TimesPlayed"), Value("EarlyExit"), Value("AverageScore")));
        Assert.Equal("50", Value("Highscore"));
    }

    [Fact]
    public void HeadTrackingTurnsMovesAndScalesTheHeadModel()
    {
        HolisticLandmarkHeadData data = Head("30 0 0 0.7 0.2 0.32");
        Transform head = GameObject.Find(BodyTracker.ROOT_HEAD_NAME).transform.Find("Head");

        // Yaw is rounded to two decimals because the tracker computes it in floats; pitch and roll
        // must be exactly zero.
        Assert.Equal((30f, 0f, 0f), (Mathf.Round(data.Yaw * 100) / 100, data.Pitch, data.Roll));
        // The head model's rest rotation (0, 90, 90) composed with the 30° yaw, allowing half a
        // degree.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 90f) * Quaternion.Euler(30f, 0f, 0f), head.rotation) < 0.5f);
        Assert.True(head.position.x > 1f && head.position.y > 1f, head.position.ToString());
        // Third argument is a tolerance: the scale must be within 0.5 of 600.
        Assert.Equal(600f, head.localScale.x, 0.5f);
    }

    // Each angle alone: pitch from the nose over the ear line, roll from the ear line's tilt.
    [Theory]
    [InlineData("look-down", 20f, 0f)]
    [InlineData("tilt-right", 0f, 20f)]
    public void HeadPitchAndRollAreTheHeadsAngles(string pose, float pitch, float roll)
    {
        HolisticLandmarkHeadData data = Head(pose);

        // Each pose tilts one axis only, so the other two angles must stay within 0.1° of zero.
        Assert.Equal(0f, data.Yaw, 0.1f);
        Assert.Equal(pitch, data.Pitch, 0.1f);
        Assert.Equal(roll, data.Roll, 0.1f);
    }

    [Fact]
    public void DressingRoomChangesPartsColoursCameraAndCharacter()
    {
        TTDressingRoom room = DressingRoom();
        // The first camera position is the hair shot, measured against before and after the
        // clicks.
        Vector3 hairShot = room.campositions[0].position;
        float before = Vector3.Distance(room.Mcam.transform.position, hairShot);
        Play.Do("click ShowHair", "click Hair3", "click NextHairColor", "click NextHairColor", "click PrevHatColor", "frames 50");

        Assert.True(room.Top.activeSelf && !room.Head.activeSelf && !room.TopGirl.activeSelf);
        // Hair3 maps to index 2 and two NextHairColor clicks lead to colour 2; one PrevHatColor
        // click is expected to give hat colour 7.
        Assert.Equal((2, 2, 7), (Shown.hair, Shown.haircolor, Shown.hatcolor));
        // After 50 frames the camera must have covered more than half its distance toward the hair
        // shot.
        Assert.True(Vector3.Distance(room.Mcam.transform.position, hairShot) < before / 2);

        Play.Do("click ChangeGender", "click NextCharacter");
        Assert.IsType<TTGirlPrefabMaker>(Shown);
        // The girl model uses its own animator controller, not the boys'.
        Assert.Equal(("Girl2(Clone)", "DRGirlAnimations"), (Shown.name, Shown.GetComponent<Animator>().runtimeAnimatorController.name));
        Assert.False(room.Top.activeSelf);
    }

    [Theory]
    [InlineData("PrevCharacter", 1, "Boy4(Clone)")]
    [InlineData("NextCharacter", 4, "Boy1(Clone)")]
    public void DressingRoomCharactersWrapAround(string button, int clicks, string shown)
    {
        DressingRoom();
        // One click back from the first boy wraps to Boy4; four clicks forward wrap round to Boy1,
        // so the room holds four boys.
        Play.Do(Enumerable.Repeat("click " + button, clicks).ToArray());

        Assert.Equal(shown, Shown.name);
    }

    [Fact]
    public void DressingRoomTurnsWithTheHeldKeyAndSResetsIt()
    {
        TTDressingRoom room = DressingRoom();
        Play.Do("hold right 1");
        // The last argument is decimal places: holding the right key for one second must leave the
        // room's yaw at 270.0.
        Assert.Equal(270f, room.transform.eulerAngles.y, 1);

        Play.Do("hold s 0.1");
        Assert.Equal(1f, room.transform.eulerAngles.y, 1);
    }
}

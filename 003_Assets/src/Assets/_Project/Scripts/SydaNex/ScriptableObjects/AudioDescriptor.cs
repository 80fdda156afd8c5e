/*
 * Holds a set of audio clip arrays, one per music or sound-effect cue, filled in on a Unity asset.
 * It has no logic, so whatever reads an array decides which clip to play.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TordeLix.ScriptableObjects
{
    public class AudioDescriptor: ScriptableObject
    {
        /// <summary>
        /// Any array may be empty, null, or hold several clips for one cue. Nothing here enforces a
        /// count, so readers must handle every case.
        /// </summary>
        public AudioClip[] BGMSplash;
        public AudioClip[] BGMMenu;
        public AudioClip[] BGMInGame;
        public AudioClip[] BGMQuiz;
        public AudioClip[] FXQuestCompleted;
        public AudioClip[] FXTaskCompleted;
        public AudioClip[] FXLevelCompleted;
        public AudioClip[] FXQuizLoss;
        public AudioClip[] FXMenuClick;
        public AudioClip[] FXQuizCorrectAnswer;
        public AudioClip[] FXQuizWrongAnswer;
        public AudioClip[] FXQuizVictory;
        public AudioClip[] FXFunFactCompleted;
        public AudioClip[] FXQuizQuestion;
        public AudioClip[] FXQuizWheelTick;
        public AudioClip[] FXQuizTimeUp;
        public AudioClip[] FXQuestStarted;
        public AudioClip[] FXPOIReveal;
        public AudioClip[] FXSidekickHelp;
    }
}

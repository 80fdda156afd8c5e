/*
 * Lists the fun facts the player has completed, grouped under topic headers. On enable it finds
 * every FunFactProp in the scene, including inactive ones, and keeps those marked Completed. It
 * sorts them by topic, then title, and rebuilds the content panel with a header for each new topic
 * followed by that topic's facts. The back button is kept and moved to the end.
 */
using GameCreator.Runtime.VisualScripting;
using SydaNex.Funfact;
using SydaNex.Managers;
using SydaNex.Networking;
using SydaNex.Util;
using TordeLix.ScriptableObjects;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerJournalActionGreenSecrets : MonoBehaviour
    {
        [SerializeField]
        private GameObject _FunFactPrefab;

        [SerializeField]
        private GameObject _topicSectionPrefab;

        [SerializeField]
        private GameObject _contentPanel;

        [SerializeField]
        private GameObject _backButton;

        private const string HOLDER = "HOLDER";
        private MenuScreen _menuScreen;

        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();
        }

        private async void OnEnable()
        {
            if (_contentPanel == null || _FunFactPrefab == null || _topicSectionPrefab == null || _backButton == null)
            {
                Printer.Error("Initialize green secret controller!");
                return;
            }



            var funfacts = ObtainFunFacts();
            PresentFunFacts(funfacts);
        }

        private void PresentFunFacts(List<FunFact> funfacts)
        {
            _contentPanel.RemoveAllChildrenExcept(_backButton);

            // Sorting by topic first puts all facts of one topic next to each other, so one header
            // per topic is enough. For example, topics B, A, B become A, B, B and produce headers
            // A and B.
            funfacts = funfacts
            .OrderBy(f => f.Topic)
            .ThenBy(f => f.Title).ToList();

            HashSet<string> existingTopics = new HashSet<string>();

            foreach (var funFact in funfacts)
            {
                string topic = funFact.Topic;

                // existingTopics records the headers already spawned, so each topic gets only one.
                if (!existingTopics.Contains(topic))
                {
                    SpawnTopic(topic, funFact.TopicLocalized);
                    existingTopics.Add(topic);
                }

                SpawnFunFact(funFact);
            }

            _backButton.SetAsLastChild();
        }


        private void SpawnFunFact(FunFact funFact)
        {
            GameObject go = Instantiate(_FunFactPrefab, _contentPanel.transform);
            // Fact rows pass the localized title as narration, while topic headers pass the
            // topic's localized string.
            InitializeComponent(go, funFact.Title, funFact.Text, funFact.TitleLocalized);
        }

        private void SpawnTopic(string topic, UnityEngine.Localization.LocalizedString narration)
        {
            GameObject go = Instantiate(_topicSectionPrefab, _contentPanel.transform);
            InitializeComponent(go, topic, "", narration);
        }


        private void InitializeComponent(GameObject go, string topic, string tooltip, UnityEngine.Localization.LocalizedString narration)
        {
            MenuButton button = go.GetComponent<MenuButton>();
            if (button == null)
            {
                Printer.Error("prefab does not have menu button!!!");
                return;
            }

            button.Initialize(topic, tooltip, narration);
        }

        private List<FunFact> ObtainFunFacts()
        {
            List<FunFact> ret = new List<FunFact>();

            // Passing true includes inactive objects, so facts completed on props that are
            // currently disabled still appear.
            FunFactProp[] funFactProps = FindObjectsOfType<FunFactProp>(true);

            foreach (FunFactProp ff in funFactProps)
            {
                if (ff.Completed)
                {
                    ret.Add(ff.FunFact);
                }
            }
            return ret;
        }

        private void Update()
        {

        }
    }
}

/*
 * Wires the exit menu's buttons in Start. One quits the game through UIUtil, and the other two
 * load the profile or TOC scene named by the current game descriptor, going through a loading
 * screen. Each button is optional, and an unassigned reference simply gets no listener.
 */
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using TordeLix.ScriptableObjects;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerExit : MonoBehaviour
    {
        [SerializeField]
        private Button _buttonQuit;
        [SerializeField]
        private Button _buttonTOC;
        [SerializeField]
        private Button _buttonProfiles;

        private MenuScreen _menuScreen;

        private void Start()
        {
            _menuScreen = GetComponent<MenuScreen>();

            _buttonQuit?.onClick.AddListener(() =>
            {
                UIUtil.QuitGame();
            });

            _buttonProfiles?.onClick.AddListener(() =>
            {
                // The descriptor is read when the button is clicked rather than in Start, so a
                // descriptor set after this menu starts is still used. With no descriptor the
                // click does nothing.
                GameDescriptor gameDescriptor = Singleton<GameManager>.Instance.GameDescriptor;

                if (gameDescriptor == null)
                {
                    return;
                }
                SceneTransitionManager.LoadSceneWithLoadingScreen(gameDescriptor, gameDescriptor.UIDescriptor.ProfileScene);
            });

            _buttonTOC?.onClick.AddListener(() =>
            {

                GameDescriptor gameDescriptor = Singleton<GameManager>.Instance.GameDescriptor;

                if (gameDescriptor == null)
                {
                    return;
                }
                SceneTransitionManager.LoadSceneWithLoadingScreen(gameDescriptor, gameDescriptor.UIDescriptor.TOCScene);
            });
        }

        private void Update()
        {

        }


    }
}

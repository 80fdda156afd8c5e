/*
 * Restarts the current level on confirmation. Start attaches a Yes handler that unfreezes the game
 * and reloads the active scene, by its path, through the loading-screen transition. The scene
 * reloaded is whichever one is active at the moment of the click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.UI;
using SydaNex.Managers;
using SydaNex.Scene;


namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerRestartConfirmation : MonoBehaviour
    {
        private MenuScreen _menuScreen;
        [SerializeField]
        private Button _buttonYes;
        [SerializeField]
        private Button _buttonNo;

        // Start is called before the first frame update
        private void Start()
        {
            _menuScreen = GetComponent<MenuScreen>();
            _buttonYes?.onClick.AddListener(async () =>
            {
                SceneLifecycleManager.UnfreezeGame();
                
                // The active scene's path is passed together with the same game descriptor used
                // for the main-scene transitions.
                SceneTransitionManager.LoadSceneWithLoadingScreen(GameManager.Instance.GameDescriptor, SceneManager.GetActiveScene().path);
            });
        }

        // Update is called once per frame
        void Update()
        {
        
        }
    
    

    }
}

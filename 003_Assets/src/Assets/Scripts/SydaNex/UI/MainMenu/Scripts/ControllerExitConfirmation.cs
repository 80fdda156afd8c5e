/*
 * Returns from gameplay to the main scene when the player confirms exit. Start attaches the Yes
 * handler. The handler unfreezes the game, reads the main scene from the game descriptor's UI
 * settings and loads it behind a loading screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SydaNex.Managers;
using SydaNex.Scene;
using TordeLix.ScriptableObjects;


namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerExitConfirmation : MonoBehaviour
    {
        private MenuScreen _menuScreen;
        [SerializeField]
        private Button _buttonYes;

        // Start is called before the first frame update
        private void Start()
        {
            // RequireComponent makes Unity keep a MenuScreen beside this component, so this lookup
            // has one to find.
            _menuScreen = GetComponent<MenuScreen>();
        
            _buttonYes?.onClick.AddListener(() =>
            {
                SceneLifecycleManager.UnfreezeGame();
                
                GameDescriptor gameDescriptor = GameManager.Instance.GameDescriptor;
                
                // The target scene comes from the descriptor's UI settings, not from the scene
                // that is currently active.
                string mainScene = gameDescriptor.UIDescriptor.MainScene;

                SceneTransitionManager.LoadSceneWithLoadingScreen(gameDescriptor, mainScene);
            });
        }

        // Update is called once per frame
        void Update()
        {
        
        }
    
    

    }
}

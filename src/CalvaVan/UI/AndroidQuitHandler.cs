/*
 * Whenever Escape is released while this object is active in the hierarchy, registers a quit
 * request with the back-button controller at the serialized priority. If that request wins, the
 * game asks for confirmation through ModalWindow when an instance exists, or quits directly.
 */
namespace CalvaVan.UI
{
    using UnityEngine;
    using Zenject;

    public class AndroidQuitHandler : MonoBehaviour
    {
        [SerializeField]
        private int _priority = int.MinValue;

        [Inject]
        private IAndroidBackButtonController _controller;
        
        private void Update() {
            // Check with the action controller that the android back button is clicked suitable.
            if (gameObject.activeInHierarchy && Input.GetKeyUp(KeyCode.Escape)) {
                _controller.SetBackEventObject(OnQuit, _priority);
            }
        }

        private void OnQuit() {
            if (ModalWindow.HasInstance()) {
                ModalWindow.Show(Localizer.Localize("[closegame]"), Application.Quit);         
            }
            else {
                Application.Quit();
            }
           
        }
    }
}

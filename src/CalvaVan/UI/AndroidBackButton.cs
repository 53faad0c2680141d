/*
 * Reports its Button to the injected back-button controller, along with its priority, whenever
 * Escape is released while the button is visibly shown; Unity delivers the Android back key as
 * Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CalvaVan.UI
{
    [RequireComponent(typeof (Button))]
    public class AndroidBackButton : MonoBehaviour 
    {
        [Tooltip("Optional renderer is used for visibility check, if left empty the button target graphic renderer will be used")]
        [SerializeField] private CanvasRenderer _renderer;

        [SerializeField] private int _priority;
        
        private Button _button;
        private IAndroidBackButtonController _controller;

        private void Awake()
        {
            _button = GetComponent<Button>();
            
            // Without an assigned renderer, visibility is judged by the button's target graphic.
            if (_renderer == null) 
                _renderer =_button.targetGraphic.canvasRenderer;
        }
        
        [Inject]
        private void Construct(IAndroidBackButtonController controller)
        {
            _controller = controller;
        }

        private void Update()
        {
            // A fully transparent or culled renderer keeps the button silent.
            if (gameObject.activeInHierarchy && Input.GetKeyUp(KeyCode.Escape) && _renderer.GetAlpha() > 0 && !_renderer.cull)
                _controller.SetBackEventObject(_button.gameObject, _priority);
        }
    }
}

using SVGImporter;
using UnityEngine;

namespace SyradexSword
{
    /// <summary>
    /// Trophy definition asset: completed once its statistic reaches the complete value. Only the
    /// completion is the player's state.
    /// </summary>
    [CreateAssetMenu]
    public class Trophy : ScriptableObject
    {
        #region Fields

        /// <summary>
        /// Also the key of the completion in the save, so it must stay unique and unchanged.
        /// </summary>
        [SerializeField]
        private string _title;

        [SerializeField, StatisticTag]
        private string _statisticTag;

        [SerializeField]
        private float _completeValue;

        [SerializeField]
        private bool _singleProgress;

        [SerializeField]
        private SVGAsset _graphic;

        [SerializeField]
        private UnityEventExt.StringEvent _onComplete = new UnityEventExt.StringEvent();

        #endregion

        #region Properties

        public string Title
        {
            get { return _title; }
        }

        public string StatisticTag
        {
            get { return _statisticTag; }
        }

        public float CompleteValue
        {
            get { return _completeValue; }
        }

        public bool SingleProgress
        {
            get { return _singleProgress; }
        }

        public SVGAsset Graphic
        {
            get { return _graphic; }
        }

        public bool IsCompleted
        {
            get; private set;
        }

        /// <summary>
        /// Invoked with the title when the trophy completes.
        /// </summary>
        public UnityEventExt.StringEvent OnComplete
        {
            get { return _onComplete; }
        }

        #endregion

        #region Functions

        public void Initialize(bool isCompleted)
        {
            IsCompleted = isCompleted;
        }

        public void UpdateValue(float value)
        {
            if (!IsCompleted && value >= _completeValue)
            {
                IsCompleted = true;
                _onComplete.Invoke(_title);
            }
        }

        #endregion
    }
}

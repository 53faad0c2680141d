/*
 * Reports a page view once, from the injection method, using the inspector's state name, section
 * and subsection. With _sendUserRank on, it sends AppDictSignal carrying the floored rank instead
 * of AppPageSignal.
 */
using UnityEngine;
using Zenject;

namespace Miteza.Analytics
{
    public class PageTracker : MonoBehaviour
    {
        [Tooltip("call that will be fired OnEnable")]
        [SerializeField]
        private string _stateCall;

        [SerializeField]
        private AnalyticsSection _section;

        [SerializeField]
        private AnalyticsSubSection _subsection;
        
        [SerializeField]
        private bool _sendUserRank;

        [Inject]
        private void Construct(
            AppPageSignal.Trigger appPageTrigger,
            AppDictSignal.Trigger appDictTrigge,
            Common.User.PlayerController playerController)
        {
            // An empty state name sends nothing.
            if (string.IsNullOrEmpty(_stateCall) == false)
            {
                if (_sendUserRank)
                {
                    // The rank is floored, so 4.7 is sent as "4".
                    var rank = Mathf.FloorToInt(playerController.GetRankInfo().Rank);

                    var extraInfo = new System.Collections.Generic.Dictionary<string, object>()
                    {
                        {"user_rank", rank.ToString()}
                    };

                    // Fire App Dictionary signal
                    appDictTrigge.Fire(_stateCall, _section, _subsection, extraInfo);
                    // Returning here makes sure only one of the two signals fires.
                    return;
                }

                // Fire App Page signal
                appPageTrigger.Fire(_stateCall, _section, _subsection);
            }
	    }
    }
}

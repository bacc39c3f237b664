/*
 * Decides when to show a review prompt and records the answer in Gatekeeper's common status.
 * reviewRequest opens the panel once the saved characters' best floor reaches requireFloor and
 * play time passes requirePlaytime. After that it opens again only when nextRequirePlaytime more
 * seconds have passed since the last prompt. doReview marks the status as reviewed, which stops
 * further prompts.
 */
using UnityEngine;

namespace SyvoNo.Triglav
{
    public class UIReviewController : MonoBehaviour
    {
        private static UIReviewController _instance;

        public int requireFloor = 20;
        /// <summary>
        /// Times are in seconds: 4 * 60 * 60 is four hours, and the gap below is three hours.
        /// </summary>
        public float requirePlaytime = 4 * 60 * 60;
        public float nextRequirePlaytime = 3 * 60 * 60;

        public static UIReviewController instance
        {
            get { return _instance; }
        }

        void Awake()
        {
            _instance = this;
        }

        public void doOpen()
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            CommonHelper.setEnableCanvasGroup(canvasGroup, true);
        }

        public void doClose()
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            CommonHelper.setEnableCanvasGroup(canvasGroup, false);
        }

        public bool reviewRequest()
        {
            var isRequested = false;
            var commonStatus = Gatekeeper.loadUserCommonStatus();

            if (!commonStatus.isReviewed)
            {
                int floor;
                float playtime, playedTime;
                Gatekeeper.getSavedCharactersMaxFloorAndPlaytime(out floor, out playtime, out playedTime);

                if (floor >= requireFloor && playedTime > requirePlaytime)
                {
                    // A stored time ahead of the current play time is pulled back without
                    // prompting, which restarts the gap; e.g. last 20000 and played 15000 saves
                    // 15000, and the next prompt comes after 25800.
                    if (playedTime < commonStatus.lastReviewRequestTime)
                    {
                        commonStatus.lastReviewRequestTime = playedTime;
                        Gatekeeper.saveUserCommonStatus(commonStatus);
                    }
                    else if (playedTime > commonStatus.lastReviewRequestTime + nextRequirePlaytime)
                    {
                        commonStatus.lastReviewRequestTime = playedTime;
                        Gatekeeper.saveUserCommonStatus(commonStatus);
                        doOpen();
                        isRequested = true;
                    }
                }
            }

            return isRequested;
        }

        public void doReview()
        {
            var commonStatus = Gatekeeper.loadUserCommonStatus();
            commonStatus.isReviewed = true;
            Gatekeeper.saveUserCommonStatus(commonStatus);
            ReviewManager.RequestReview();
            doClose();
        }

        public void doLater()
        {
            doClose();
        }
    }
}

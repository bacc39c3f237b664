/*
 * Paged guide panel that pauses the game while it is open. doOpen sets timeScale to 0, shows the
 * CanvasGroup and resets to the first page. doNext advances the page and closes after the last
 * one, and doClose restores timeScale to 1. Only the page at currentPageNumber is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SyvoNo.Triglav
{
    public class UIQuickGuidePanelController : MonoBehaviour
    {
        public bool isOpen = false;
        public Button nextButton;
        public Button closeButton;
        public GameObject[] pages;
        private int currentPageNumber = 0;

        private static UIQuickGuidePanelController _instance;

        public static UIQuickGuidePanelController instance
        {
            get { return _instance; }
        }

        void Awake()
        {
            _instance = this;
            init();
        }

        private bool isInGame
        {
            get { return UIRoot.instance != null; }
        }

        private void init()
        {
            // Both branches enable the same two buttons, so the result does not depend on whether
            // UIRoot exists.
            if (isInGame)
            {
                setEnableButton(nextButton, true);
                setEnableButton(closeButton, true);
            }
            else
            {
                setEnableButton(nextButton, true);
                setEnableButton(closeButton, true);
            }
        }

        public void doOpen()
        {
            isOpen = true;
            Time.timeScale = 0.0f;
            var canvasGroup = GetComponent<CanvasGroup>();
            CommonHelper.setEnableCanvasGroup(canvasGroup, true);
            currentPageNumber = 0;
            setPage();
        }

        public void doClose()
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            CommonHelper.setEnableCanvasGroup(canvasGroup, false);
            Time.timeScale = 1.0f;
            isOpen = false;
        }

        public void doNext()
        {
            // E.g. with three pages, a call made on page index 2 reaches 3, equal to Length, and
            // closes the panel instead of showing a page.
            currentPageNumber++;

            if (currentPageNumber < pages.Length)
            {
                setPage();
            }
            else
            {
                doClose();
            }
        }

        private void setEnableButton(Button btn, bool isEnable)
        {
            btn.gameObject.SetActive(isEnable);
        }

        private void setPage()
        {
            // With an empty pages array nothing is shown, and the first doNext closes the panel.
            for(int i = 0; i < pages.Length; i++)
            {
                pages[i].SetActive(i == currentPageNumber);
            }
        }
    }
}

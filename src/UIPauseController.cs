/*
 * Pause menu that shows its CanvasGroup and freezes the game by setting Time.timeScale to 0,
 * restoring 1 on close. It routes to the option, record and exit panels through their static
 * instances.
 */
using UnityEngine;

namespace SyvoNo.Triglav
{
    public class UIPauseController : MonoBehaviour
    {
        public bool isOpen = false;

        private static UIPauseController _instance;

        public static UIPauseController instance
        {
            get { return _instance; }
        }

        void Awake()
        {
            _instance = this;
        }

        public void open()
        {
            doOpen();
        }

        public void close ()
        {
            doClose();
        }

        private void doOpen()
        {
            isOpen = true;

            var canvasGroup = GetComponent<CanvasGroup>();
            CommonHelper.setEnableCanvasGroup(canvasGroup, true);

            Time.timeScale = 0.0f;
        }

        private void doClose()
        {
            // Close sets timeScale to 1, not to any earlier value, so it also undoes a pause set
            // elsewhere.
            Time.timeScale = 1.0f;

            var canvasGroup = GetComponent<CanvasGroup>();
            CommonHelper.setEnableCanvasGroup(canvasGroup, false);

            isOpen = false;
        }

        public void doOpenOptionPanel()
        {
            UIOptionPanelController.instance.open();
        }

        public void doQuit()
        {
            // Unpauses and hides first, then hands over to the exit dialog.
            doClose();
            UIExitDialogController.instance.doOpenDialog();
        }

        public void doOpenRecordPanel()
        {
            if (UIRecordPanelController.instance != null)
            {
                UIRecordPanelController.instance.doOpen();
            }
        }
    }
}

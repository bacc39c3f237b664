/*
 * Options panel that loads saved settings into its widgets in Awake and writes every change back
 * through Gatekeeper. Language is mapped between SystemLanguage values and dropdown indices 0 to 8
 * by two switches that must stay in step. The auto-heal and auto-target toggles feed static flags
 * on PlayerController, and the three sliders drive exposed AudioMixer parameters. Awake also
 * publishes the instance through a static property used by the pause panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

namespace SyvoNo.Triglav
{
    public class UIOptionPanelController : MonoBehaviour
    {
        private bool _isOpen = false;
        public Dropdown languageDropDown;
        public Toggle autoHealToggle;
        public Toggle autoAttackToggle;
        public Slider masterVolumeSlider;
        public Slider bgmVolumeSlider;
        public Slider seVolumeSlider;
        public AudioMixer audioMixer;

        private static UIOptionPanelController _instance;

        public bool isOpen
        {
            get { return _isOpen; }
        }

        public static UIOptionPanelController instance
        {
            get { return _instance; }
        }

        void Awake()
        {
            _instance = this;
            // Runs in Awake, so every widget reference it touches must already be assigned; a
            // missing slider, toggle or dropdown throws here.
            init();
        }

        private void init()
        {
            initLanguageSelect();
            initPlayerSettings();
            initMixerSettings();
        }

        public void open ()
        {
            doOpen();
        }

        public void close()
        {
            doClose();
        }

        private void doOpen()
        {
            _isOpen = true;

            var canvasGroup = GetComponent<CanvasGroup>();

            CommonHelper.setEnableCanvasGroup(canvasGroup, true);
        }

        private void doClose()
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            CommonHelper.setEnableCanvasGroup(canvasGroup, false);

            _isOpen = false;
        }

        private void initLanguageSelect()
        {
            var language = Gatekeeper.loadLanguage();

            switch(language)
            {
                // Any language without a case here, English included, becomes index 0; these
                // indices must match the order of the dropdown's options and the switch in
                // onChangeLanguageSelect.
                default:
                    languageDropDown.value = 0;
                    break;
                case SystemLanguage.Japanese:
                    languageDropDown.value = 1;
                    break;
                case SystemLanguage.ChineseSimplified:
                    languageDropDown.value = 2;
                    break;
                case SystemLanguage.ChineseTraditional:
                    languageDropDown.value = 3;
                    break;
                case SystemLanguage.French:
                    languageDropDown.value = 4;
                    break;
                case SystemLanguage.Polish:
                    languageDropDown.value = 5;
                    break;
                case SystemLanguage.Portuguese:
                    languageDropDown.value = 6;
                    break;
                case SystemLanguage.Russian:
                    languageDropDown.value = 7;
                    break;
                case SystemLanguage.Spanish:
                    languageDropDown.value = 8;
                    break;
            }
        }

        private void initPlayerSettings()
        {
            // Saved flags go into PlayerController's statics first, then the toggles copy them, so
            // game state and UI start out equal.
            PlayerController.isAutoHeal = Gatekeeper.loadPlayerAutoHeal();
            PlayerController.isAutoTarget = Gatekeeper.loadPlayerAutoTarget();

            autoHealToggle.isOn = PlayerController.isAutoHeal;
            autoAttackToggle.isOn = PlayerController.isAutoTarget;
        }

        private void initMixerSettings()
        {
            setMixerVolumes(Gatekeeper.loadMasterVolume(), Gatekeeper.loadBGMVolume(), Gatekeeper.loadSEVolume());
        }

        public void onChangeLanguageSelect(Dropdown change)
        {
            // English is the fallback for index 0 and for any index outside 1 to 8; e.g. value 4
            // yields French, which is applied to Universe.Language and then saved.
            var language = SystemLanguage.English;

            switch(change.value)
            {
                case 1:
                    language = SystemLanguage.Japanese;
                    break;
                case 2:
                    language = SystemLanguage.ChineseSimplified;
                    break;
                case 3:
                    language = SystemLanguage.ChineseTraditional;
                    break;
                case 4:
                    language = SystemLanguage.French;
                    break;
                case 5:
                    language = SystemLanguage.Polish;
                    break;
                case 6:
                    language = SystemLanguage.Portuguese;
                    break;
                case 7:
                    language = SystemLanguage.Russian;
                    break;
                case 8:
                    language = SystemLanguage.Spanish;
                    break;
            }

            Universe.Language = language;
            Gatekeeper.saveLanguage(language);
        }

        public void onChangeAutoHeal(Toggle change)
        {
            Gatekeeper.savePlayerAutoHeal(change.isOn);
            PlayerController.isAutoHeal = change.isOn;
        }

        public void onChangeAutoTarget(Toggle change)
        {
            Gatekeeper.savePlayerAutoTarget(change.isOn);
            PlayerController.isAutoTarget = change.isOn;
        }

        public void onChangeMasterVolume(Slider change)
        {
            // Without a mixer the value is neither saved nor applied; the BGM and SE handlers use
            // the same guard.
            if (audioMixer != null)
            {
                Gatekeeper.saveMasterVolume(change.value);
                // The slider value reaches the exposed mixer parameter unchanged, so the slider's
                // range is the parameter's range.
                audioMixer.SetFloat("MasterVolume", change.value);
            }
        }

        public void onChangeBGMVolume(Slider change)
        {
            if (audioMixer != null)
            {
                Gatekeeper.saveBGMVolume(change.value);
                audioMixer.SetFloat("BGMVolume", change.value);
            }
        }

        public void onChangeSEVolume(Slider change)
        {
            if (audioMixer != null)
            {
                Gatekeeper.saveSEVolume(change.value);
                audioMixer.SetFloat("SEVolume", change.value);
            }
        }

        public void onResetVolumes()
        {
            // Goes through setMixerVolumes, so the defaults are saved as well as shown.
            setMixerVolumes(Gatekeeper.defaultMasterVolume, Gatekeeper.defaultBGMVolume, Gatekeeper.defaultSEVolume);
        }

        private void setMixerVolumes(float masterVolume, float bgmVolume, float seVolume)
        {
            // Each slider is set and then its handler is called directly, so saving and mixer
            // updates happen however the slider's change event is wired; during Awake this
            // re-saves the volumes just loaded.
            masterVolumeSlider.value = masterVolume;
            onChangeMasterVolume(masterVolumeSlider);

            bgmVolumeSlider.value = bgmVolume;
            onChangeBGMVolume(bgmVolumeSlider);

            seVolumeSlider.value = seVolume;
            onChangeSEVolume(seVolumeSlider);
        }

        public void doOpenQuickGuide()
        {
            // Both openers do nothing if that panel has not yet registered its instance in its own
            // Awake.
            if(UIQuickGuidePanelController.instance != null)
            {
                UIQuickGuidePanelController.instance.doOpen();
            }
        }

        public void doOpenManualStats()
        {
            if (UIManualStats.instance != null)
            {
                UIManualStats.instance.doOpen();
            }
        }
    }
}

/*
 * Screen for the audio volumes, fullscreen and custom cursor options, plus a button that opens the
 * mode dialog. Start loads the current profile into the controls, snapshots those values, then
 * hooks the controls so each change is applied and written to the profile at once. OK saves the
 * profile. Cancel or Escape restores the snapshot and calls Apply without saving. Both go through
 * Close, which pops the screen once and disables the controls. DoUpdate keeps the fullscreen
 * checkbox in step with the real window state, and two smoke sprites replay at random intervals.
 */
using UnityEngine;

public class OptionsScreen : Screen
{
    [SerializeField] private ColorPlane m_fade;
    [SerializeField] private Button m_buttonOK;
    [SerializeField] private Button m_buttonCancel;
    [SerializeField] private Button m_buttonMode;
    [SerializeField] private LinearSlider m_sliderMusicVolume;
    [SerializeField] private LinearSlider m_sliderSoundVolume;
    [SerializeField] private LinearSlider m_sliderAmbientVolume;
    [SerializeField] private LinearSlider m_sliderVoiceVolume;
    [SerializeField] private CheckBox m_fullScreenCheckBox;
    [SerializeField] private CheckBox m_customCursorCheckBox;

    [SerializeField] Sprite m_redSmok;
    [SerializeField] Sprite m_graySmok;

    private bool m_prevFullscreenState;
    private AudioItem m_sliderSound;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        // Each sprite runs its own endless cycle of showing, playing and hiding.
        PlayAnimationRandom(m_redSmok);
        PlayAnimationRandom(m_graySmok);

        // The profile takes the real window state first, so the checkbox and the snapshot below
        // start from what is on screen.
        Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
        m_prevFullscreenState = UnityEngine.Screen.fullScreen;

        //Options

        m_sliderMusicVolume.Value = Profiles.current.options.musicVolume;
        // These Values are set before this screen attaches its onChange handlers, so loading them
        // plays no slider sound and reapplies nothing.
        m_sliderSoundVolume.Value = Profiles.current.options.soundVolume;
        m_sliderAmbientVolume.Value = Profiles.current.options.interNoiseVolume;
        m_sliderVoiceVolume.Value = Profiles.current.options.voiceVolume;
        m_fullScreenCheckBox.Value = Profiles.current.options.fullScreen;
        m_customCursorCheckBox.Value = Profiles.current.options.customCursor;

        // Buttons
        m_buttonOK.onMouseClick += OnBtnOk;
        m_buttonCancel.onMouseClick += OnBtnCancel;
        m_buttonMode.onMouseClick += OnBtnMode;

        // Snapshot used by Cancel; it is read from the controls, so the volumes are already
        // clamped to 0 to 1.
        m_optionValues.music = m_sliderMusicVolume.Value;
        m_optionValues.sound = m_sliderSoundVolume.Value;
        m_optionValues.interNoise = m_sliderAmbientVolume.Value;
        m_optionValues.voice = m_sliderVoiceVolume.Value;
        m_optionValues.fullScreen = m_fullScreenCheckBox.Value;
        m_optionValues.customCursor = m_customCursorCheckBox.Value;

        // One sample sound is shared by all four sliders; each handler sets its volume to the new
        // slider value before continuing it, so the player hears the chosen level.
        m_sliderSound = AudioItem.Create("sounds/common/options_slider", gameObject, ()=>1f);

        m_sliderMusicVolume.onChange += (LinearSlider sender) =>
        {
            Profiles.current.options.musicVolume = sender.Value;
            AudioSystem.MusicVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };
        m_sliderSoundVolume.onChange += (LinearSlider sender) =>
        {
            Profiles.current.options.soundVolume = sender.Value;
            AudioSystem.SoundVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };
        m_sliderAmbientVolume.onChange += (LinearSlider sender) =>
        {
            Profiles.current.options.interNoiseVolume = sender.Value;
            AudioSystem.InternoiseVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };
        m_sliderVoiceVolume.onChange += (LinearSlider sender) =>
        {
            Profiles.current.options.voiceVolume = sender.Value;
            AudioSystem.VoiceVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

        m_fullScreenCheckBox.onChange += (CheckBox sender) =>
        {
            // Fullscreen and cursor changes take effect immediately; useSystemCursor is set to the
            // inverse of the checkbox.
            Profiles.current.options.fullScreen = sender.Value;
            App.SetFullscreen(sender.Value);
        };

        m_customCursorCheckBox.onChange += (CheckBox sender) =>
        {
            Profiles.current.options.customCursor = sender.Value;
            App.useSystemCursor = ! sender.Value;
        };
    }

    private void PlayAnimationRandom(Sprite sprite)
    {
        // Waits a random period of 2 to 4, shows and plays the sprite, hides it when the animation
        // finishes, and schedules itself again.
        float period = Randomizer.Float(2, 4);
        AddTimer(period, (Timer callback) =>
        {
            sprite.Show();
            sprite.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
            {
                sprite.Hide();
                PlayAnimationRandom(sprite);
            };
        });
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // Escape behaves the same as Cancel.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnBtnCancel(null);
        }

        // Catches window-mode changes made outside this screen and mirrors them into the profile
        // and the checkbox; the previous state is refreshed every frame, so each change is handled
        // once.
        bool fSc = UnityEngine.Screen.fullScreen;
        if (m_prevFullscreenState != fSc)
        {
            Profiles.current.options.fullScreen = fSc;
            m_fullScreenCheckBox.Value = fSc;
        }
        m_prevFullscreenState = fSc;
    }

    private void PLaySliderSound(ref float p)
    {
    }

    /// <summary>
    /// Builds a localized text mesh as a child of this screen at z -200, with a fixed tint.
    /// </summary>
    void CreateText(string idText, float x, float y)
    {
        var text = TextMeshExtensions.CreateTextMesh(Localization.GetString(idText), "himalaya", 10, false, 0f, string.Empty);
        text.name = "Text_" + idText;
        text.transform.parent = transform;
        text.transform.localPosition = new Vector3(x, y, -200f);
        text.renderer.sharedMaterial.color = new Color(0.50f, 0.76f, 0.67f, 1f);
    }

    void Close(MouseResponder close)
    {
        // ignoreMouse on the fade plane doubles as the closed flag, so a second OK, Cancel or
        // Escape after closing does nothing and the screen is popped only once.
        if (m_fade.ignoreMouse)
        {
            return;
        }

        if (m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }

        m_fade.ignoreMouse = true;

        m_buttonOK.Disable();
        m_buttonCancel.Disable();
        m_sliderMusicVolume.Disable();
        m_sliderSoundVolume.Disable();
        m_sliderAmbientVolume.Disable();
        m_sliderVoiceVolume.Disable();
        m_fullScreenCheckBox.Disable();
        m_customCursorCheckBox.Disable();
    }

    /// <summary>
    /// The option values as they stood when the screen opened.
    /// </summary>
    private struct OptionValues
    {
        public float music;
        public float sound;
        public float interNoise;
        public float voice;
        public bool fullScreen;
        public bool customCursor;
    }
    OptionValues m_optionValues = new OptionValues();

    private void OnBtnOk(MouseResponder responder)
    {
        // Changes are already applied live, so OK only saves them before closing.
        Profiles.current.Save();
        Close(null);
    }

    private void OnBtnMode(MouseResponder responder)
    {
        // Opens the dialog registered as mode_select; the result callback here does nothing.
        RequestDialog<int>.DoShow(
            "mode_select",
            a =>
            {
            });
    }

    private void OnBtnCancel(MouseResponder responder)
    {
        // Restores only the six snapshotted options, then calls Apply on the profile; nothing is
        // saved on this path.
        Profiles.current.options.musicVolume = m_optionValues.music;
        Profiles.current.options.soundVolume = m_optionValues.sound;
        Profiles.current.options.interNoiseVolume = m_optionValues.interNoise;
        Profiles.current.options.voiceVolume = m_optionValues.voice;
        Profiles.current.options.fullScreen = m_optionValues.fullScreen;
        Profiles.current.options.customCursor = m_optionValues.customCursor;

        Profiles.current.Apply();

        Close(null);
    }
}

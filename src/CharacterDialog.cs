/*
 * Plays a dialog as a list of frames, each pairing an optional background element with a localized
 * text key and an optional voice. Create finds or adds a MobileCharacterDialog under a "dialogs"
 * holder and fills its frames. Play then pauses game music and panels and shows the frames one by
 * one. A click on the full-screen zone, or an elapsed displayTime, advances with Continue. After
 * the last frame, or when the skip button is pressed, Finish hides everything, restores audio and
 * raises onFinish. Prepare builds or reuses the child panel, text and skip button objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class DialogFrame
{
	public GameElement background;
	public AudioItem voice;
	public string tag = string.Empty;
	/// <summary>
	/// Seconds the frame stays before advancing by itself; zero or below means the frame waits for
	/// a click.
	/// </summary>
	public float displayTime = -1f;

	public DialogFrame(GameElement bg, string t)
	{
		this.background = bg;
		this.tag = t;
	}
}

public class CharacterDialog : MonoBehaviourEx
{
	private static Texture s_dialogFrameTexture = null;
	
	protected List<DialogFrame> m_frames;
	/// <summary>
	/// Stays -1 until the first frame is shown, and after that holds the index of the visible
	/// frame.
	/// </summary>
	protected int m_currentFrame = -1;
	/// <summary>
	/// Remaining auto-advance time for the visible frame; -1 turns the countdown off.
	/// </summary>
	protected float m_skipFrameTime = -1f;
	
	private Sprite     m_frameSprite;
	
	private string m_currentMusicName = string.Empty;
	
	private TextMesh   m_dialogText;
	private TextMesh   m_dialogClickText;
	private static Texture s_skipButtonTexture;
	private TextButton m_skipButton;
	
	/// <summary>
	/// Set only when this dialog started the fallback internoise, so OnDialogFinish stops nothing
	/// it did not start.
	/// </summary>
	private bool m_playTempInternoise;
	
	public virtual event System.Action onFinish;
	
	public List<DialogFrame> frames { get { return m_frames; } }
	
	/// <summary>
	/// Reads dialogData as (GameElement, string) pairs, so its length must be even; an entry of
	/// another type becomes null through the as casts.
	/// </summary>
	protected virtual void Init(params object[] dialogData)
	{
		onFinish = null;
		
		m_frames = new List<DialogFrame>();
		for (int i = 0; i < dialogData.Length; i += 2)
		{
			GameElement gameElement = dialogData[i] as GameElement;
			string tag = dialogData[i + 1] as string;
			m_frames.Add(new DialogFrame(gameElement, tag));
		}
		m_currentFrame = -1;
	}
	
	/// <summary>
	/// Returns false once the last frame is showing, for example with 3 frames at index 2, so
	/// callers can finish instead.
	/// </summary>
	protected bool ShowNextFrame()
	{
		if (m_currentFrame < (m_frames.Count - 1))
		{
			ShowFrame(m_currentFrame + 1);
			return true;
		}
		return false;
	}
	
	public virtual void Play()
	{
		OnDialogStart();
		
		ShowNextFrame();
	}
	
	protected void OnDialogStart()
	{
		IngamePanel.HideDynamically();
		IngamePanel.HideTip();
		if (IngamePanel.instance != null) {
			IngamePanel.instance.HideHint();
		}
		
		// The music name is saved so OnDialogFinish can resume the same track.
		if (AudioSystem.Instance.currentMusic != null)
		{
			m_currentMusicName = AudioSystem.Instance.currentMusic.name;
			AudioSystem.StopMusic();
		}
		
		// Only starts when no internoise is playing, so an existing one is not replaced.
		if (AudioSystem.Instance.currentInternoise == null) {
			m_playTempInternoise = true;
			AudioSystem.PlayInternoise("common/dialog_internoise");
		}
	}
	
	protected void OnDialogFinish()
	{
		IngamePanel.ShowDynamically();
		
		if (!string.Empty.Equals(m_currentMusicName)) {
			AudioSystem.PlayMusic(m_currentMusicName, AudioSystem.m_musicRandomList);
		}
		
		if (m_playTempInternoise) {
			m_playTempInternoise = false;
			AudioSystem.StopInternoise();
		}
	}
	
	/// <summary>
	/// Frames must be shown in order: for frames after the first, m_currentFrame still names the
	/// previous frame and is updated only at the end.
	/// </summary>
	protected virtual void ShowFrame(int frameNum)
	{
		DialogFrame frame = m_frames[frameNum];
		GameElement background = frame.background;
		
		if (frameNum == 0)
		{
			m_frameSprite.Show();
			m_frameSprite.FadeIn();
			m_frameSprite.ignoreMouse = true;
			
			if(background != null)
			{
				// Backgrounds must be Sprite elements for PlayVideo to be reachable through this
				// cast.
				Sprite sprite = background as Sprite;
				sprite.PlayVideo(false);
				background.Show();
				background.FadeIn();
				background.ignoreMouse = true;
			}
		}
		else
		{
			DialogFrame prevFrame = m_frames[m_currentFrame];
			GameElement prevBackground = prevFrame.background;
			
			// Frames that share a background keep it as it is. Otherwise the two cross-fade: the
			// new one rises from 0.25 to full opacity over 0.15 s, while the old one waits 0.1 s
			// and then fades to zero over 0.15 s.
			if(background != prevBackground)
			{
				if(background != null)
				{
					Sprite sprite = background as Sprite;
					sprite.PlayVideo(false);
					
					background.Show();
					
					background.opacity = 0.25f;
					background.RunAction(Actions.FadeTo.Create(0.15f, 1f));
					background.ignoreMouse = true;
				}
				
				if(prevBackground != null)
				{
					prevBackground.opacity = 1f;
					prevBackground.RunAction(Actions.Sequence.Create(
											Actions.Nop.Create(0.1f),
											Actions.FadeTo.Create(0.15f, 0f)
									));
					
					Sprite sprite = prevBackground as Sprite;
					sprite.PlayVideo(false);
				}
				
			}
			
			if (prevFrame.voice != null) {
				prevFrame.voice.Stop();
			}
		}
		
		if (frame.voice != null) {
			frame.voice.Play();
		}
		
		// Phrase
		m_dialogText.text = Localization.GetString(frame.tag, "dialogs");
		m_dialogText.renderer.enabled = true;
		m_dialogText.AlignWords(910);
		m_dialogText.FadeInOldWay(1f, 0.25f);

		m_dialogClickText.renderer.enabled = true;
		
		// The full-screen click zone is built once, with a box collider the size of the screen;
		// later frames re-enable it because Continue turned its mouse input off.
		ActiveZone dialogActiveZone = gameObject.GetComponent<ActiveZone>();
		if (dialogActiveZone == null)
		{
			dialogActiveZone = gameObject.AddComponent<ActiveZone>();
			BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
			boxCollider.size = new Vector3(App.ScreenWidth, App.ScreenHeight, 0f);
		}
		else
		{
			dialogActiveZone.ignoreMouse = false;
		}
		// Assigned rather than added, so only Continue handles the click no matter how many frames
		// are shown.
		dialogActiveZone.onMouseClick = Continue;
		
		m_currentFrame = frameNum;
		m_skipFrameTime = frame.displayTime;
	}
	
	/// <summary>
	/// Counts down only while the value is positive; with displayTime 2 and steps of 0.5 s, the
	/// fourth update reaches 0 and calls Continue.
	/// </summary>
	protected virtual void UpdateFrameTime(float timeDelta)
	{
		if (m_skipFrameTime > 0f)
		{
			m_skipFrameTime -= timeDelta;
			if (m_skipFrameTime <= 0f)
			{
				Continue();
			}
		}
	}
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		UpdateFrameTime(timeDelta);
	}
	
	/// <summary>
	/// Clears the countdown and disables the clicked zone first, so a timer and a click, or two
	/// quick clicks, cannot advance twice; ShowFrame turns the zone back on.
	/// </summary>
	protected virtual void Continue(MouseResponder mrsp = null)
	{
		m_skipFrameTime = -1f;
		if (mrsp != null) {
			mrsp.ignoreMouse = true;
		}
		else {
			ActiveZone dialogActiveZone = gameObject.GetComponent<ActiveZone>();
			if (dialogActiveZone != null) {
				dialogActiveZone.ignoreMouse = true;
			}
		}
		
		if (!ShowNextFrame()) Finish();
	}
	
	/// <summary>
	/// Requires a frame to have been shown, since it reads m_currentFrame; the skip button calls
	/// this directly, ending the dialog from any frame.
	/// </summary>
	protected virtual void Finish()
	{
		m_skipFrameTime = -1f;
		
		m_frameSprite.Hide();
		m_skipButton.Hide();
		m_dialogText.renderer.enabled = false;
		m_dialogClickText.renderer.enabled = false;
		
		DialogFrame dialogFrame = m_frames[m_currentFrame];
		GameElement background = dialogFrame.background;
		if (background)
		{
			background.Hide();
		}
		
		if (dialogFrame.voice != null) {
			dialogFrame.voice.Stop();
		}
		
		OnDialogFinish();
		
		ActiveZone dialogActiveZone = gameObject.GetComponent<ActiveZone>();
		if (dialogActiveZone != null) {
			dialogActiveZone.ignoreMouse = true;
		}
		
		// Raised last, after audio and panels have been restored.
		if (onFinish != null) {
			onFinish();
		}
	}
	
	/// <summary>
	/// Looks up each child by name and builds it only when it is absent, so calling this again
	/// keeps the existing objects.
	/// </summary>
	private void Prepare()
	{
		// Frame
		Transform frameTransform = transform.FindChild("frame");
		m_frameSprite = null;
		if (frameTransform == null)
		{
			// The texture is static, so it is loaded once and shared by every dialog instance.
			if (s_dialogFrameTexture == null) {
				s_dialogFrameTexture = WebPTexturesCache.GetTexture("gui/character_dialog/panel");
			}
			
			m_frameSprite = Sprite.Create("frame", Shader.Find("evnodor/Sprites/Normal"), s_dialogFrameTexture, new Vector2(1028f, 216f));
			m_frameSprite.transform.parent = transform;
			m_frameSprite.hotSpot = new Vector2(514f, 108f);
			m_frameSprite.omitColliderAutoCreation = true;
			m_frameSprite.transform.localPosition = new Vector3(0, -325, -50);
		}
		else
		{
			m_frameSprite = frameTransform.gameObject.GetComponent<Sprite>();
		}
		
		// Click text
		GameObject clickTextGameObject = null;
		
		Transform clickTextTransform = transform.FindChild("click_text");
		if (clickTextTransform != null) {
			clickTextGameObject = clickTextTransform.gameObject;
		}
		
		m_dialogClickText = null;
		if (clickTextGameObject == null)
		{
			clickTextGameObject = new GameObject("click_text");
			clickTextGameObject.transform.parent = transform;
			clickTextGameObject.transform.localPosition = new Vector3(358, -242, -51);
			
			m_dialogClickText = clickTextGameObject.AddComponent<TextMesh>();
			m_dialogClickText.font = (Font)Resources.Load("gui/font/nrkis");
			m_dialogClickText.anchor = TextAnchor.MiddleCenter;
			m_dialogClickText.alignment = TextAlignment.Center;
			m_dialogClickText.characterSize = 6;
			m_dialogClickText.lineSpacing = 0.8f;
			m_dialogClickText.text = Localization.GetString("character_dialog_click_phrase");
			
			MeshRenderer renderer = clickTextGameObject.GetComponent<MeshRenderer>();
			renderer.castShadows = false;
			renderer.receiveShadows = false;
			renderer.material       = m_dialogClickText.font.material;
			renderer.material.color = new Color(241f/255f, 238f/255f, 195f/255f, 1f);
			
			m_dialogClickText.AlignWords(180, 25);
		}
		else
		{
			m_dialogClickText = clickTextGameObject.GetComponent<TextMesh>();
		}
		
		// Phrase
		GameObject textGameObject = null;
		
		Transform textTransform = transform.FindChild("text");
		if (textTransform != null) {
			textGameObject = textTransform.gameObject;
		}
		
		m_dialogText = null;
		if (textGameObject == null)
		{
			textGameObject = new GameObject("text");
			textGameObject.transform.parent = transform;
			textGameObject.transform.localPosition = new Vector3(-455, -275, -55);
			
			m_dialogText = textGameObject.AddComponent<TextMesh>();
			m_dialogText.font = (Font)Resources.Load("gui/font/nrkis");
			m_dialogText.anchor = TextAnchor.UpperLeft;
			m_dialogText.characterSize = 8.5f;
			m_dialogText.lineSpacing = 1f;
			
			MeshRenderer renderer = textGameObject.GetComponent<MeshRenderer>();
			renderer.castShadows = false;
			renderer.receiveShadows = false;
			renderer.material       = m_dialogText.font.material;
			renderer.material.color = new Color(241f/255f, 238f/255f, 195f/255f, 1f);
		}
		else
		{
			m_dialogText = textGameObject.GetComponent<TextMesh>();
		}
		
		// Skip button
		GameObject skipButtonGameObject = null;
		
		Transform skipButtonTransform = transform.FindChild("button_skip_dialog");
		if (skipButtonTransform != null) {
			skipButtonGameObject = skipButtonTransform.gameObject;
		}
		
		m_skipButton = null;
		if (skipButtonGameObject == null)
		{
			if (s_skipButtonTexture == null) {
				s_skipButtonTexture = Resources.Load("gui/character_dialog/button_skip_dialog") as Texture;
			}
			
			m_skipButton = TextButton.Create("button_skip_dialog", Shader.Find("evnodor/Sprites/Normal"), s_skipButtonTexture, new Vector2(212.0f, 57.5f));
			m_skipButton.transform.parent = transform;
			m_skipButton.transform.localPosition = new Vector3(404f, 355f, -50f);
			m_skipButton.MouseEnterSound = "common/button_enter";
			m_skipButton.MouseClickSound = "common/button_click";
			m_skipButton.m_text.characterSize = 7f;
			m_skipButton.m_text.font = (Font)Resources.Load("gui/font/psicopatologia");
			m_skipButton.m_text.text = Localization.GetString("character_dialog_skip_button");
			m_skipButton.m_defaultColor  = new Color(192f/255f, 195f/255f, 157f/255f, 1f);
			m_skipButton.m_overColor     = new Color(227f/255f, 229f/255f, 202f/255f, 1f);
			m_skipButton.m_pressedColor  = new Color(115f/255f, 117f/255f, 95f/255f, 1f);
			m_skipButton.m_disableColor  = new Color(115f/255f, 117f/255f, 95f/255f, 1f);
			m_skipButton.m_text.renderer.sharedMaterial.color = m_skipButton.m_defaultColor;
			
			m_skipButton.alignHeight = m_skipButton.height;
			m_skipButton.alignWidth = m_skipButton.width - 10f;
			m_skipButton.Autoalign();
		}
		else
		{
			m_skipButton = skipButtonGameObject.GetComponent<TextButton>();
			m_skipButton.Show();
		}
		// Set for both a newly built and a found button, so skipping always calls Finish.
		m_skipButton.onMouseClick = delegate(MouseResponder a)
		{
			Finish();
		};
	}
	
	/// <summary>
	/// Reuses the holder and the component found under parent, so a second call re-initialises the
	/// same dialog with new frames; the holder sits at the screen centre at z -700.
	/// </summary>
	public static CharacterDialog Create(Component parent, params object[] data)
	{
		GameObject dialogHolderGameObject = parent.GetChild("dialogs", false);
		if (dialogHolderGameObject == null) {
			dialogHolderGameObject = new GameObject();
			dialogHolderGameObject.name = "dialogs";
			dialogHolderGameObject.transform.parent = parent.transform;
			dialogHolderGameObject.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -700f);
		}
		
		MobileCharacterDialog characterDialog = dialogHolderGameObject.GetComponent<MobileCharacterDialog>();
		if (characterDialog == null) {
			characterDialog = dialogHolderGameObject.AddComponent<MobileCharacterDialog>();
		}
		characterDialog.Init(data);
		return characterDialog;
	}
}

/*
 * Plays a movie through MMT.MobileMovieTexture on a quad in front of a full-screen black plane
 * that carries a collider and an ActiveZone. Create builds that object tree and a skip button;
 * Movie.Play then calls LoadSubtitles and Play, which hides the in-game panel, stops the audio and
 * starts a timer for the given duration. The timer, the skip button, Stop and a double tap all end
 * through StopAndHide, which restores panel and audio and runs onFinish, followed by Destroy. The
 * movie texture, the subtitle background and the interrupted audio names are static, so every
 * instance shares them.
 */
using System;
using UnityEngine;

public class AndroidMoviePlayer : Movie
{
	/// <summary>
	/// Music clip name saved by HideGUI and replayed by ShowGUI; an empty string means no music is
	/// resumed.
	/// </summary>
	private static string m_currentMusicName = string.Empty;

	/// <summary>
	/// Internoise name saved by HideGUI with its first seven characters removed, which is the form
	/// ShowGUI passes back to PlayInternoise.
	/// </summary>
	private static string m_currentInternoiseName = string.Empty;

	/// <summary>
	/// Timer started by Play that ends playback after m_movieDuration seconds; Pause freezes and
	/// unfreezes it.
	/// </summary>
	private Timer m_timerFinish;

	private TextButton m_buttonSkip;

	/// <summary>
	/// Static, so each Create replaces the texture that Stop, Pause and CreateSubtitlesBackground
	/// use on every instance.
	/// </summary>
	private static MMT.MobileMovieTexture m_movieTexture = null;

	/// <summary>
	/// An x of -1 makes CreateSubtitleText centre the text on UI.middle.x.
	/// </summary>
	protected Vector3 m_subtitleTextPos = new Vector3(0f, -490f, -5100f);

	protected Color m_subtitleColor = Color.white;

	private float m_subtitleFontSize = 20f;

	private TextMesh m_subtitleTextShadow;

	private static GameObject m_titlePlane = null;

	private TextMesh m_subtitleTextObject;

	protected Font m_subtitleFont;

	/// <summary>
	/// Length in seconds passed to Create; Play uses it as the finish timer's delay.
	/// </summary>
	protected float m_movieDuration;

	/// <summary>
	/// Clears m_isPlaying first so Movie.DoUpdate stops advancing subtitles, then stops decoding,
	/// restores panel and audio, runs onFinish and tears down.
	/// </summary>
	public override void Stop()
	{
		m_isPlaying = false;
		m_movieTexture.Stop();
		StopAndHide();
		Destroy();
	}

	/// <summary>
	/// Builds a 270 by 75 button labelled with the localized skip text, placed 145 units in from
	/// UI.rightSide at y = viewSize.y - 50, and parents it to the given transform.
	/// </summary>
	public void CreateSkipButton(Transform tranfs)
	{
		TextButton textButton = TextButton.Create("button_skip", Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTexture("gui/common/button_skip"), new Vector2(270f, 75f));
		textButton.transform.localPosition = new Vector3(UI.rightSide - 145f, UI.viewSize.y - 50, -5100f);
		textButton.MouseEnterSound = "common/button_enter";
		textButton.MouseClickSound = "common/button_click";
		textButton.m_text.transform.localPosition = new Vector3(0f, 2f, 1f);
		textButton.m_text.characterSize = 15f;
		textButton.m_text.fontSize = 35;
		textButton.m_text.font = (Resources.Load("gui/font/psicopatologia") as Font);
		textButton.m_text.text = Localization.GetString("skip_button");
		textButton.m_defaultColor = new Color(0.7529412f, 0.7647059f, 0.6156863f, 1f);
		textButton.m_overColor = new Color(0.8901961f, 0.8980392f, 0.7921569f, 1f);
		textButton.m_pressedColor = new Color(0.4509804f, 0.45882353f, 0.37254903f, 1f);
		textButton.m_disableColor = new Color(0.4509804f, 0.45882353f, 0.37254903f, 1f);
		textButton.m_text.renderer.sharedMaterial.color = textButton.m_defaultColor;
		// The label is fitted to the button's height and to its width minus 10 before Autoalign
		// runs.
		textButton.alignHeight = textButton.height;
		textButton.alignWidth = textButton.width - 10f;
		textButton.Autoalign();
		m_buttonSkip = textButton;
		m_buttonSkip.transform.parent = tranfs;
	}

	/// <summary>
	/// Makes a centred TextMesh child of this movie at m_subtitleTextPos. The shadow variant is
	/// black and offset by (+3, -3, +1), so the default position (0, -490, -5100) gives a shadow at
	/// (3, -493, -5099).
	/// </summary>
	private TextMesh CreateSubtitleText(bool isShadow = false)
	{
		if (m_subtitleTextPos.x == -1f)
		{
			// The field itself is overwritten, so the centring is computed once and kept for later
			// calls.
			m_subtitleTextPos.x = UI.middle.x;
		}
		GameObject gameObject = new GameObject();
		gameObject.name = ((!isShadow) ? "Subtitle text" : "Subtitle shadow");
		TextMesh textMesh = gameObject.AddComponent<TextMesh>();
		textMesh.transform.parent = base.transform;
		textMesh.transform.localPosition = ((!isShadow) ? m_subtitleTextPos : new Vector3(m_subtitleTextPos.x + 3f, m_subtitleTextPos.y - 3f, m_subtitleTextPos.z + 1f));
		// The renderer is reused when adding the TextMesh already supplied one, and is added
		// otherwise.
		MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
		if (meshRenderer == null)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
		if (m_subtitleFont != null)
		{
			textMesh.font = m_subtitleFont;
		}
		meshRenderer.material = textMesh.font.material;
		textMesh.characterSize = m_subtitleFontSize;
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.alignment = TextAlignment.Center;
		// Reading renderer.material gives this object its own material instance, so the colour
		// does not spread to other text using the font.
		meshRenderer.material.color = ((!isShadow) ? m_subtitleColor : Color.black);
		return textMesh;
	}

	/// <summary>
	/// Shows the text and word-wraps it to the screen width minus 100 via AlignWords. It needs
	/// m_subtitleTextObject, which LoadSubtitles creates only after a successful load.
	/// </summary>
	public override void SetSubtitles(string text)
	{
		if (m_subtitleTextShadow != null)
		{
			m_subtitleTextShadow.renderer.enabled = true;
			m_subtitleTextShadow.text = text;
			TextMeshExtensions.AlignWords(m_subtitleTextShadow, App.ScreenWidth - 100);
		}
		m_subtitleTextObject.renderer.enabled = true;
		m_subtitleTextObject.text = text;
		TextMeshExtensions.AlignWords(m_subtitleTextObject, App.ScreenWidth - 100);
	}

	/// <summary>
	/// Hides the text rather than destroying it, so the next SetSubtitles can reuse it.
	/// </summary>
	public override void ClearSubtitles()
	{
		m_subtitleTextObject.renderer.enabled = false;
		if (m_subtitleTextShadow != null)
		{
			m_subtitleTextShadow.renderer.enabled = false;
		}
	}

	/// <summary>
	/// Reads the table_&lt;fileName&gt; node from the external localization XML when that is
	/// loaded, and otherwise the SRT-style text asset under Localization.rootDirectory. When
	/// loading fails the track stays empty, so the show and hide callbacks never fire. The result
	/// is true in every case.
	/// </summary>
	public override bool LoadSubtitles(string fileName)
	{
		bool flag = false;
		if (dsa == null)
		{
			dsa = new MovieSubtitles();
		}
		if (Localization.extLocKit != null)
		{
			flag = dsa.Load(Localization.extLocKit.SelectSingleNode("Localization/table_" + fileName));
		}
		else
		{
			TextAsset textAsset = Resources.Load(Localization.rootDirectory + "/" + fileName) as TextAsset;
			flag = (textAsset != null && dsa.Load(textAsset.bytes));
		}
		if (flag)
		{
			bool flag2 = false;
			m_subtitleTextObject = CreateSubtitleText(false);
			if (flag2)
			{
				m_subtitleTextShadow = CreateSubtitleText(true);
			}
		}
		// Prepare puts the first entry in line so Update can start showing subtitles once the
		// callbacks below are wired.
		dsa.Prepare();
		dsa.onSubtitleHide = delegate(MovieSubtitles.Subtitle sub)
		{
			ClearSubtitles();
		};
		dsa.onSubtitleShow = delegate(MovieSubtitles.Subtitle sub)
		{
			SetSubtitles(sub.text);
		};
		return true;
	}

	/// <summary>
	/// Adds a 4000 by 150 black strip at half opacity (alpha 128 of 255) along y = 0 at z -3001,
	/// one unit from the movie's z. It is parented to the current static movie texture, so Create
	/// must have run first.
	/// </summary>
	public void CreateSubtitlesBackground()
	{
		m_titlePlane = new GameObject("title_plane");
		m_titlePlane.transform.position = new Vector3(App.ScreenWidth / 2, 0f, -3001f);
		MeshRenderer meshRenderer = m_titlePlane.AddComponent<MeshRenderer>();
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
		m_titlePlane.AddComponent<MeshFilter>().mesh = Quad(Vector3.zero, 4000f, 150f);
		Shader shader = Resources.Load("zaldano_shared_res/Shaders/sprite/color_plane_alpha", typeof(Shader)) as Shader;
		m_titlePlane.renderer.material = new Material(shader);
		m_titlePlane.renderer.material.color = new Color32(0, 0, 0, 128);
		if (m_movieTexture.gameObject != null)
		{
			m_titlePlane.transform.parent = m_movieTexture.transform;
		}
	}

	/// <summary>
	/// Removes the timer and subtitle components and nulls their fields, so a second call skips
	/// them.
	/// </summary>
	public override void Destroy()
	{
		base.Destroy();
		if (m_timerFinish != null)
		{
			UnityEngine.Object.Destroy(m_timerFinish);
			m_timerFinish = null;
		}
		if (m_subtitleTextObject != null)
		{
			UnityEngine.Object.Destroy(m_subtitleTextObject);
			m_subtitleTextObject = null;
		}
		if (m_subtitleTextShadow != null)
		{
			UnityEngine.Object.Destroy(m_subtitleTextShadow);
			m_subtitleTextShadow = null;
		}
	}

	/// <summary>
	/// Builds a 4000 by 3000 black plane at z -2999 with a BoxCollider and an ActiveZone, parented
	/// under the movie object at z -3000, with both centred on the screen.
	/// </summary>
	public static AndroidMoviePlayer Create(string movieName, float duration, System.Action onstart)
	{
		GameObject gameObject = new GameObject("black_plane");
		gameObject.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -2999f);
		MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
		gameObject.AddComponent<MeshFilter>().mesh = Quad(Vector3.zero, 4000f, 3000f);
		Shader shader = Resources.Load("zaldano_shared_res/Shaders/sprite/color_plane_alpha", typeof(Shader)) as Shader;
		gameObject.renderer.material = new Material(shader);
		gameObject.renderer.material.color = Color.black;
		ActiveZone activeZone = gameObject.AddComponent<ActiveZone>();
		activeZone.visible = true;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(4000f, 3000f, 0f);
		GameObject gameObject2 = new GameObject("movie_" + movieName);
		gameObject2.tag = "android_movie";
		gameObject2.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -3000f);
		gameObject.transform.parent = gameObject2.transform;
		MeshRenderer meshRenderer2 = gameObject2.AddComponent<MeshRenderer>();
		meshRenderer2.castShadows = false;
		meshRenderer2.receiveShadows = false;
		MeshFilter meshFilter = gameObject2.AddComponent<MeshFilter>();
		// The quad is 1.78 times the screen height plus 2 wide and the screen height plus 2 tall;
		// a 768-unit height gives 1369.04 by 770.
		meshFilter.mesh = Quad(Vector3.zero, App.screenSize.y * 1.78f + 2f, App.screenSize.y + 2);
		m_movieTexture = gameObject2.AddComponent<MMT.MobileMovieTexture>();
		gameObject2.renderer.material = (Resources.Load("Movie", typeof(Material)) as Material);
		// The texture loads movieName plus .ogv and gets onstart added to its m_onStart callback.
		m_movieTexture.Path = movieName + ".ogv";
		m_movieTexture.m_onStart += onstart;
		AndroidMoviePlayer androidMoviePlayer = gameObject2.AddComponent<AndroidMoviePlayer>();
		androidMoviePlayer.m_movieDuration = duration;
		androidMoviePlayer.CreateSkipButton(gameObject2.transform);
		if (androidMoviePlayer.m_buttonSkip != null)
		{
			// Skipping marks the movie skipped, restores panel and audio, runs onFinish and tears
			// down, then frees unreferenced assets.
			androidMoviePlayer.m_buttonSkip.onMouseClick += delegate(MouseResponder a)
			{
				androidMoviePlayer.Skipped();
				androidMoviePlayer.StopAndHide();
				androidMoviePlayer.Destroy();
				Resources.UnloadUnusedAssets();
			};
		}
		return androidMoviePlayer;
	}

	public override void Play()
	{
		ShowAndPlay();
		m_isPlaying = true;
		// The finish timer ends playback after m_movieDuration, whatever the stream's own length
		// is.
		m_timerFinish = AddTimer(m_movieDuration, delegate
		{
			StopAndHide();
			Destroy();
		});
	}

	/// <summary>
	/// Requires Play to have run, since m_timerFinish is created there. Pausing also stops subtitle
	/// timing, because Movie.DoUpdate checks m_isPlaying.
	/// </summary>
	public void Pause(bool value)
	{
		m_movieTexture.pause = value;
		m_isPlaying = !value;
		if (value)
		{
			m_timerFinish.Freeze();
		}
		else
		{
			m_timerFinish.UnFreeze();
		}
	}

	private void ShowAndPlay()
	{
		HideGUI();
	}

	private void StopAndHide()
	{
		if (m_buttonSkip != null)
		{
			m_buttonSkip.Hide();
		}
		ShowGUI();
		// Unused assets are unloaded only when an onFinish callback exists.
		if (m_onFinish != null)
		{
			m_onFinish();
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// Remembers the current music and internoise before stopping them so ShowGUI can restart them.
	/// The internoise name must be at least seven characters long, or Substring throws.
	/// </summary>
	private void HideGUI()
	{
		IngamePanel.HideDynamically();
		IngamePanel.HideTip();
		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.HideHint();
		}
		if (AudioSystem.Instance != null)
		{
			if (AudioSystem.Instance.currentMusic != null)
			{
				m_currentMusicName = AudioSystem.Instance.currentMusic.name;
			}
			if (AudioSystem.Instance.currentInternoise != null)
			{
				m_currentInternoiseName = AudioSystem.Instance.currentInternoise.name.Substring(7);
			}
		}
		AudioSystem.StopMusic();
		AudioSystem.StopInternoise();
	}

	private void ShowGUI()
	{
		IngamePanel.ShowDynamically();
		if (m_currentMusicName != string.Empty)
		{
			AudioSystem.PlayMusic(m_currentMusicName, null);
		}
		if (m_currentInternoiseName != string.Empty)
		{
			AudioSystem.PlayInternoise(m_currentInternoiseName);
		}
	}

	/// <summary>
	/// Builds a flat quad centred on pos in the XY plane, with vertices bottom-left, top-left,
	/// top-right, bottom-right and UVs at the matching corners. Width 4000 and height 150 at the
	/// origin span x -2000..2000 and y -75..75. The cross product (0,h,0) x (w,0,0) is (0,0,-hw),
	/// so for positive sizes the normal is (0,0,-1), and triangles 0-1-2 and 0-2-3 wind clockwise
	/// seen from negative z.
	/// </summary>
	public static Mesh Quad(Vector3 pos, float width, float height)
	{
		Vector3 vector = Vector3.Cross(new Vector3(0f, height, 0f), new Vector3(width, 0f, 0f));
		Vector3 vector2 = vector.normalized;
		Mesh result = new Mesh
		{
			vertices = new Vector3[4]
			{
				new Vector3(pos.x - width / 2f, pos.y - height / 2f, pos.z),
				new Vector3(pos.x - width / 2f, pos.y + height / 2f, pos.z),
				new Vector3(pos.x + width / 2f, pos.y + height / 2f, pos.z),
				new Vector3(pos.x + width / 2f, pos.y - height / 2f, pos.z)
			},
			normals = new Vector3[4]
			{
				vector2,
				vector2,
				vector2,
				vector2
			},
			uv = new Vector2[4]
			{
				new Vector2(0f, 0f),
				new Vector2(0f, 1f),
				new Vector2(1f, 1f),
				new Vector2(1f, 0f)
			},
			triangles = new int[6]
			{
				0,
				1,
				2,
				0,
				2,
				3
			}
		};
		return result;
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		// A double tap ends the movie through Stop, so onFinish still runs.
		if (Input.DoubleTap())
		{
			Stop();
		}
	}
}

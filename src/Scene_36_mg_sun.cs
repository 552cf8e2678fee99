/*
 * Runs a six-sector rotating puzzle that opens once a staff is applied. SunLock keeps the sectors
 * in an array indexed by current slot and swaps pairs of slots two apart when a triangle is
 * clicked. Each SunSector tracks its base and current slot, turns its sprite 60 degrees per slot
 * the short way round, and lights up when it is back on its base slot. When an animated turn ends,
 * the sector raises onNormalized and SunLock checks that every sector is home. Its onUnlock then
 * makes the scene set GS_UNLOCKED and return to 36_ogre. Applying the staff plays the light beams,
 * scrambles the sectors instantly, and swaps the inventory panel for the minigame panel.
 */
using UnityEngine;

public class Scene_36_mg_sun : MinigameScene
{
	private const float rotationTime = 1.0f;

	#region Serialize_feilds
	[SerializeField] Sprite m_layerSectorKometa;
	[SerializeField] Sprite m_layerSectorMeteor;
	[SerializeField] Sprite m_layerSectorMoon;
	[SerializeField] Sprite m_layerSectorSaturn;
	[SerializeField] Sprite m_layerSectorStars;
	[SerializeField] Sprite m_layerSectorSun;
	[SerializeField] Sprite m_layerCometLight;
	[SerializeField] Sprite m_layerMeteorLight;
	[SerializeField] Sprite m_layerMoonLight;
	[SerializeField] Sprite m_layerSaturnLight;
	[SerializeField] Sprite m_layerStarLight;
	[SerializeField] Sprite m_layerSunLight;
	[SerializeField] Sprite m_layerLightCometCorn;
	[SerializeField] Sprite m_layerLightMeteorCorn;
	[SerializeField] Sprite m_layerLightMoonCorn;
	[SerializeField] Sprite m_layerLightSaturnCorn;
	[SerializeField] Sprite m_layerLightStarCorn;
	[SerializeField] Sprite m_layerLightSunCorn;

	[SerializeField] ActiveZone m_zoneTriangle01;
	[SerializeField] ActiveZone m_zoneTriangle02;
	[SerializeField] ActiveZone m_zoneTriangle03;
	[SerializeField] ActiveZone m_zoneTriangle04;
	[SerializeField] ActiveZone m_zoneTriangle05;
	[SerializeField] ActiveZone m_zoneTriangle06;		
	[SerializeField] ActiveZone m_portalForward;
	[SerializeField] ActiveZone m_zoneApplySunrays;

	[SerializeField] CompositionSequence m_animLeftRay;
	[SerializeField] CompositionSequence m_animLightGr;
	[SerializeField] CompositionSequence m_animRightRay;
	[SerializeField] CompositionSequence m_animRightTopRay;	
	[SerializeField] CompositionSequence m_animTopRay;	
	[SerializeField] CompositionSequence m_animRay1;
	[SerializeField] CompositionSequence m_animRay2;
	[SerializeField] CompositionSequence m_animRay3;
	[SerializeField] CompositionSequence m_animRay4;
	[SerializeField] CompositionSequence m_animRay5;
	[SerializeField] CompositionSequence m_animRay6;
	[SerializeField] CompositionSequence m_animOpening;
	[SerializeField] CompositionSequence m_animLock;
	[SerializeField] CompositionSequence m_animValve;
	[SerializeField] CompositionSequence m_Idle1;
	[SerializeField] CompositionSequence m_Posoh2;
	#endregion Serialize_field

	private SunSector m_tempSector1;
	private SunSector m_tempSector2;
	private SunLock sunLock;

	/// <summary>
	/// GS_UNLOCKED is read in Awake to show the solved mechanism; GS_MG_SUN_STARTED is set once the
	/// staff animation ends.
	/// </summary>
	public const string GS_UNLOCKED = "mg_22_sun_unlocked";
	public const string GS_MG_SUN_STARTED = "mg_22_sun_started";
	
	public override void Awake()
	{
		base.Awake();

		m_portalForward.Hide(); 
		
		// Base positions 0 to 5 are zero-based slots, while SwapSectors takes one-based slots, so
		// at start slot 1 holds index 0, the sun sector.
		SunSector[] startSectors = new SunSector[6] { new SunSector(m_layerSectorSun, m_layerSunLight, m_layerLightSunCorn, 0),
													  new SunSector(m_layerSectorMeteor, m_layerMeteorLight, m_layerLightMeteorCorn, 1),
													  new SunSector(m_layerSectorMoon, m_layerMoonLight, m_layerLightMoonCorn, 2),
													  new SunSector(m_layerSectorStars, m_layerStarLight, m_layerLightStarCorn, 3),
													  new SunSector(m_layerSectorSaturn, m_layerSaturnLight, m_layerLightSaturnCorn, 4),
													  new SunSector(m_layerSectorKometa, m_layerCometLight, m_layerLightCometCorn, 5) };
		
		sunLock = new SunLock(startSectors);
		
		m_returnLocationID = "36_ogre";

		// A solved puzzle gets no click handlers and shows the opening, valve and lock sequences
		// rewound instead of played.
		if( GameState.Has( GS_UNLOCKED ) )
		{
			HideSectors();
			m_animOpening.Rewind(false);
			m_animOpening.Rewind(true);
			m_animValve.Rewind(false);
			m_animValve.Rewind(true);
			m_animLock.Rewind(false);
			m_animLock.Rewind(true);
		}else
		{		
			// Each triangle swaps two slots of the same parity, so the sectors in slots 1, 3 and 5
			// only trade among themselves, as do those in slots 2, 4 and 6.
			m_zoneTriangle01.onMouseClick += (MouseResponder Task) => { sunLock.SwapSectors(3, 5, 1f); };
			m_zoneTriangle02.onMouseClick += (MouseResponder Task) => { sunLock.SwapSectors(4, 6, 1f); };
			m_zoneTriangle03.onMouseClick += (MouseResponder Task) => { sunLock.SwapSectors(1, 5, 1f); };
			m_zoneTriangle04.onMouseClick += (MouseResponder Task) => { sunLock.SwapSectors(2, 6, 1f); };
			m_zoneTriangle05.onMouseClick += (MouseResponder Task) => { sunLock.SwapSectors(1, 3, 1f); };
			m_zoneTriangle06.onMouseClick += ( MouseResponder Task) => { sunLock.SwapSectors(2, 4, 1f); };
		}
		
		// Triangles stay hidden until the staff is applied, whatever the saved state.
		m_zoneTriangle01.Hide();
		m_zoneTriangle02.Hide();
		m_zoneTriangle03.Hide();
		m_zoneTriangle04.Hide();
		m_zoneTriangle05.Hide();
		m_zoneTriangle06.Hide();
		
		m_animTopRay.Stop();
		m_animRightRay.Stop();
		m_animRightTopRay.Stop();
		m_animLeftRay.Stop();

		// Only the left beam's finish is handled: it shows rays 1, 2, 3 and 5 and hides all four
		// beam sequences, which start together in the staff callback.
		m_animLeftRay.onFinish += (CompositionSequence action) =>
		{
			m_animRay1.ShowAndPlay ();
			m_animRay3.ShowAndPlay ();
			m_animRay5.ShowAndPlay ();
			m_animRay2.ShowAndPlay ();
			
			m_animLeftRay.StopAndHide ();
			m_animRightRay.StopAndHide ();
			m_animTopRay.StopAndHide ();
			m_animRightTopRay.StopAndHide ();

		};

		m_animLightGr.Stop();
		m_animRay1.Stop();
		m_animRay2.Stop();		
		m_animRay3.Stop();		
		m_animRay4.Stop();
		m_animRay5.Stop();	
		m_animRay6.Stop();

		// When the opening sequence ends, the lock sequence follows with its sound.
		m_animOpening.onFinish += (CompositionSequence action) =>
		{ 
			PlayAnimWithSound(m_animLock, "SDXS", false).onFinish+=( CompositionSequence anim ) =>
			{
			};
		};
		m_animOpening.StopAndHide();
		
		m_animLock.Stop();
		m_animValve.Stop();
		
		m_Idle1.StopAndHide();
		m_Posoh2.Stop();
	}

	public override void Start()
	{
		base.Start();
		
		// The puzzle waits for the staff; until then the inventory panel is shown so the staff can
		// be picked.
		readyToPlay = false;
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
		
		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.ShowGadgets();
		}

		GameState.Set("mq_36_need_to_apply_magic_staff", false);
		ShowTipOnClick(m_zoneApplySunrays, "36_need_pharion_staff");
		// Applying the staff removes it from the inventory for good and opens the triangles; on a
		// fresh use it plays the staff sequence and then the beams.
		AddApplyToolTask("38_staff", m_zoneApplySunrays,(Task task) =>
		{
			Debug.Log("started_MG");
			m_zoneApplySunrays.Hide();
			if(GenericPanel<InventoryPanel>.instance!=null)
				GenericPanel<InventoryPanel>.instance.DropActiveTool(isSilent : true, forever : true);
			m_zoneTriangle01.Show();
			m_zoneTriangle02.Show();
			m_zoneTriangle03.Show();
			m_zoneTriangle04.Show();
			m_zoneTriangle05.Show();
			m_zoneTriangle06.Show();
			
			
			if (!task.complete)
			{
				m_Posoh2.Play();
				AudioSystem.PlaySound("36/36_portal_open");
				m_Posoh2.onFinish += (CompositionSequence fin)=>

				{		GameState.SetIfNot( GS_MG_SUN_STARTED );
					AudioSystem.StopSound("36/36_portal_open");
					m_Posoh2.StopAndHide();
					m_Idle1.ShowAndPlay();						
					
					// The blocker stays up for the longest beam duration, so clicks cannot land
					// while the beams play.
					m_inputBlocker.Show();
					
					AddTimer(Mathf.Max (m_animTopRay.duration, m_animLeftRay.duration, m_animRightRay.duration, m_animRightRay.duration, m_animRightTopRay.duration, m_animLightGr.duration), ( Timer t) =>
					         {
						m_inputBlocker.Hide();
					});
										m_animTopRay.Play();
										m_animLeftRay.Play();
										m_animRightRay.Play();
										m_animRightTopRay.Play();
				};
			}else
			{
				m_Posoh2.StopAndHide();
				m_Idle1.ShowAndPlay();		
				
				m_animRay1.Show();
				m_animRay3.Show();
				m_animRay5.Show();
				m_animRay2.Show();

				m_animLightGr.Rewind(true);
			}
			readyToPlay = true;


			// These instant silent swaps scramble the board. Start with slots 1 to 6 holding
			// indices 0 to 5. Swaps (1,5) then (3,5) leave slots 1, 3 and 5 holding 4, 0 and 2,
			// and swaps (2,4) then (4,6) leave slots 2, 4 and 6 holding 3, 5 and 1. With zero time
			// no NormalizeSector runs, so the scramble never fires onUnlock.
			sunLock.SwapSectors(1, 5, 0, true);
			sunLock.SwapSectors(3, 5, 0, true);
			sunLock.SwapSectors(2, 4, 0, true);
			sunLock.SwapSectors(4, 6, 0, true);

			GenericPanel<MinigamePanel>.Show();
			GenericPanel<InventoryPanel>.Hide();
			
			if (IngamePanel.instance != null)
			{
				IngamePanel.instance.HideGadgets();
			}
		}, true);

		// Fires after the last animated turn leaves every sector home; the level loads 0.3 seconds
		// later.
		sunLock.onUnlock += delegate 
		{
			GameState.Set(GS_UNLOCKED);
			Debug.Log("win!!!!!!!!!!");
			AddTimer(0.3f, (t) => App.LoadLevel("36_ogre"));
		};
	}
	
	/// <summary>
	/// Sector sprites hide at once while the corner lights fade out.
	/// </summary>
	public void HideSectors()
	{
		m_layerSectorKometa.Hide();
		m_layerSectorMeteor.Hide();
		m_layerSectorMoon.Hide();
		m_layerSectorSaturn.Hide();
		m_layerSectorStars.Hide();
		m_layerSectorSun.Hide();
		
		m_layerLightCometCorn.FadeOutAndHide();
		m_layerLightMeteorCorn.FadeOutAndHide();
		m_layerLightMoonCorn.FadeOutAndHide();
		m_layerLightSaturnCorn.FadeOutAndHide();
		m_layerLightStarCorn.FadeOutAndHide();
		m_layerLightSunCorn.FadeOutAndHide();
	}
	

	/// <summary>
	/// Reports the game as finished, sets the name-based completion flag, then leaves through
	/// m_portalForward, which Awake hides.
	/// </summary>
	public override void OnComplete()
	{
		PublisherLib.instance.reporter.MiniGameFinished(name, false);
		GameState.SetIfNot(name + "_complete", true);
		
		GoToLevel(m_portalForward);
	}

	/// <summary>
	/// Undoes the scramble in reverse order: (4,6), (2,4), (3,5) and (1,5) bring slots 1 to 6 back
	/// to indices 0 to 5. The 2-second spacing outlasts each 1-second turn, which matters because
	/// SwapSectors ignores a call while any sector is still turning.
	/// </summary>
	public override void OnSkip()
	{
		sunLock.SwapSectors( 4, 6, 1f);
		AddTimer(2.0f, (Timer action) => { sunLock.SwapSectors(2, 4, 1f); });
		AddTimer(4.0f, (Timer action) => { sunLock.SwapSectors(3, 5, 1f); });
		AddTimer(6.0f, (Timer action) => { sunLock.SwapSectors(1, 5, 1f); });

		// Marks the puzzle unlocked and loads 36_ogre directly, 8 seconds in.
		AddTimer(8.0f, delegate 
		{
			GameState.Set(GS_UNLOCKED);
			Debug.Log("win!!!!!!!!!!");
			App.LoadLevel("36_ogre");
		});
	}
}


public class SunLock
{
	/// <summary>
	/// Indexed by current slot, zero-based: m_sectors[i] is the sector now at slot i + 1.
	/// </summary>
	private SunSector[] m_sectors;
	
	public event System.Action onUnlock;
	
	public SunLock(SunSector[] sectors)
	{
		this.m_sectors = sectors;
		foreach (SunSector sector in m_sectors)
			sector.onNormalized += CheckUnlock;
	}
	
	private SunSector[] Sectors
	{
		set { m_sectors = value; }
	}
	
	private void CheckUnlock()
	{
		// A swap turns two sectors: the check waits for the last turn, whose sector is still active.
		if (System.Array.FindAll(m_sectors, s => s.IsActive()).Length > 1)
			return;
		// One sector off its base slot is enough to return without unlocking.
		foreach (SunSector sector in m_sectors) 
			if (!sector.IsOnBasePosition())
				return;
		if (onUnlock != null)
			onUnlock();
	}
	/// <summary>
	/// Slots are one-based. While any sector is still turning the call does nothing, so clicks
	/// during a 1-second turn are dropped. Each sector is sent to the other's zero-based slot, then
	/// the array entries swap so each index keeps matching its slot.
	/// </summary>
	public void SwapSectors(int sector1, int sector2, float time, bool isSilent = false)
	{
		foreach (SunSector sector in m_sectors)
			if (sector.IsActive())
				return;
		if(!isSilent){
			AudioSystem.PlaySound("36/Loc_36_figura_clic");
			Debug.Log("sound play");
		}
		m_sectors[sector1-1].RotateToPosition(sector2 - 1, time);
		m_sectors[sector2-1].RotateToPosition(sector1 - 1, time);
		
		SunSector tempSector = m_sectors[sector1 - 1];
		m_sectors[sector1 - 1] = m_sectors[sector2 - 1];
		m_sectors[sector2 - 1] = tempSector;
	}
}

public class SunSector
{
	private Sprite m_sprite;
	private Sprite m_light;
	private Sprite m_lightSector;
	/// <summary>
	/// m_basePosition is the zero-based home slot and m_currentPosition the slot the sector
	/// occupies now; m_baseZ restores depth after GrowSector.
	/// </summary>
	private int m_basePosition;
	private int m_currentPosition;
	private float m_rotationAngle;
	private float m_baseZ;
	/// <summary>
	/// True while an animated turn runs; it is cleared at the end of the turn's action, after
	/// onNormalized.
	/// </summary>
	private bool m_isActive;
	
	public event System.Action onNormalized;
	
	/// <summary>
	/// A new sector starts on its base slot, so the first branch always runs here and its lights
	/// fade in.
	/// </summary>
	public SunSector(Sprite sprite, Sprite light, Sprite lightSector, int basePosition)
	{
		m_sprite = sprite;
		m_basePosition = basePosition;
		m_currentPosition = m_basePosition;
		
		m_baseZ = m_sprite.z;

		m_light = light;
		m_lightSector = lightSector;
		
		if (IsOnBasePosition()) {
			m_light.ShowAndFadeIn();
			m_lightSector.ShowAndFadeIn();
		} else {
			m_light.FadeOutAndHide();
			m_lightSector.FadeOutAndHide();
		}
	}
	
	#region accessor
	
	private Sprite Sprite
	{
		get { return m_sprite; }
		set { m_sprite = value;}
	}
	
	public float rotationAngle
	{
		get { return m_rotationAngle; }
		set { m_rotationAngle = value; }
	}
	#endregion accessor
	
	/// <summary>
	/// Same test as IsOnBasePosition.
	/// </summary>
	public bool CheckPosition()
	{
		return m_basePosition == m_currentPosition;
	}
	
	public void NormalizeSector()
	{
		m_sprite.z = m_baseZ;
		if (onNormalized != null)
			onNormalized();
	}
	
	/// <summary>
	/// Moves the sprite 100 below its base z during a turn; NormalizeSector puts it back.
	/// </summary>
	public void GrowSector()
	{
		m_sprite.z = m_baseZ - 100;
	}
	
	public bool IsActive()
	{
		return m_isActive;
	}
	
	public bool IsOnBasePosition()
	{
		return m_basePosition == m_currentPosition;
	}
	
	/// <summary>
	/// position is a zero-based slot. The angle is 60 degrees per slot, wrapped when beyond 180.
	/// From slot 0 to 4 gives -240, wrapped to -360 * -1 + -240 = 120. From 4 to 0 gives 240,
	/// wrapped to -120. A three-slot move stays at ±180.
	/// </summary>
	public void RotateToPosition(int position, float time)
	{
		m_isActive = true;
		m_rotationAngle = (m_currentPosition - position) * 60;
		if (Mathf.Abs(m_rotationAngle) > 180)
			m_rotationAngle = -360f * Mathf.Sign(m_rotationAngle) + m_rotationAngle;
		// A zero time sets the angle at once and clears the active flag, so no onNormalized fires.
		if (time <= 0) {
			m_sprite.transform.localEulerAngles = new Vector3(m_sprite.transform.localRotation.x,
			                                                  m_sprite.transform.localRotation.y,
			                                                  -m_sprite.angle + m_rotationAngle);
			m_isActive = false;
		} else {
			GrowSector();
			Rotate(m_sprite, -m_sprite.angle + m_rotationAngle, time, NormalizeSector);
		}
		// Updated only after Rotate has started, so Rotate's opening test sees the old slot while
		// its finish callback sees the new one.
		m_currentPosition = position;
		
		if (time <= 0) {
			if (IsOnBasePosition()) {
				m_light.ShowAndFadeIn();
				m_lightSector.ShowAndFadeIn();
			} else {
				m_light.FadeOutAndHide();
				m_lightSector.FadeOutAndHide();
			}
		}
	}
	
	/// <summary>
	/// Lights fade out at the start if the sector is leaving its base slot. After the RotateTo, the
	/// callback runs onFinish first, so SunLock checks while this sector is still active. It then
	/// sets the lights and plays the positive click for a sector now home.
	/// </summary>
	public void Rotate(Sprite obj, float angleTo, float time, System.Action onFinish = null)
	{
		if (IsOnBasePosition())
		{
			m_light.FadeOutAndHide();
			m_lightSector.FadeOutAndHide();
		}
		obj.RunAction(Actions.Sequence.Create(
			Actions.RotateTo.Create(time, angleTo),
			Actions.CallFunc.Create(() =>
			{
				if (onFinish != null)
					onFinish.Invoke();
				if (IsOnBasePosition()) {
					Debug.Log("on base pos");
					AudioSystem.PlaySound("36/Loc_36_figura_clic_positive");
					m_light.ShowAndFadeIn();
					m_lightSector.ShowAndFadeIn();
				} else {
					m_light.FadeOutAndHide();
					m_lightSector.FadeOutAndHide();
				}
				m_isActive = false;
			})
		));
	}
}

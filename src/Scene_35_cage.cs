/*
 * Drives the cage location as a chain of quest steps. Inserting the spike nail reveals the hammer
 * zone, and the hammer reveals the real lever. The lever raises the cage and opens the slingshot
 * search, finding the slingshot offers the key lock, and the key opens the cage and the emblem
 * search. Each step is a task callback that hides its own zone and shows the next one. A branch
 * for an already complete task jumps straight to the end state without playing animation or sound.
 * Game-state flags record the opened cage and the finished jump, and ValidateLayers reapplies the
 * jump flag after Start and whenever a zoom closes.
 */
using UnityEngine;


public class Scene_35_cage : QuestScene
{
	[SerializeField] ActiveZone m_zonePortal36Ogre;
	[SerializeField] ActiveZone m_zonePortalBack;
	[SerializeField] ActiveZone m_zoneUseHammer;
	[SerializeField] ActiveZone m_zoneUseSpike;
	[SerializeField] ActiveZone m_zoneLever;
	[SerializeField] ActiveZone m_zoneLeverFake;
	[SerializeField] ActiveZone m_zoneOpenCage;
	[SerializeField] ActiveZone m_zoneFindSlingshot;
	[SerializeField] ActiveZone m_zoneFindEmblema;
	[SerializeField] ActiveZone m_zoneCageTip;
	[SerializeField] Sprite m_spikenail212;
	[SerializeField] Sprite m_slingshot3;
	[SerializeField] Sprite m_runa3503;
	[SerializeField] CompositionSequence m_Skolopendra6;
	[SerializeField] CompositionSequence m_kletkaOpen2;
	[SerializeField] CompositionSequence m_Molotok4;
	[SerializeField] CompositionSequence m_PodemBezKostilya3;
	[SerializeField] CompositionSequence m_podemKletki5;
	[SerializeField] CompositionSequence m_Kletka_IDLEVnizu2;
	[SerializeField] CompositionSequence m_foreground13;
	[SerializeField] CompositionSequence m_IDLETulzaVRuke4;
	[SerializeField] CompositionSequence m_IDLEUpCloseDoor5;
	[SerializeField] CompositionSequence m_Prijok3;
	[SerializeField] DreamscopeRegion m_dreamscopeRegionLock;
	[SerializeField] DreamscopeRegion m_dreamscopeRegionRune;

	/// <summary>
	/// Keys into GameState: the open-cage and jump flags are set by the key and emblem tasks below
	/// and read back by the slingshot task and ValidateLayers.
	/// </summary>
	public const string GS_CAGE_HAMMER_USED	= "35_cage_hammer_used";
	public const string GS_CAGE_OPEN_CAGE = "35_cage_open_cage";
	public const string GS_CAGE_ZVEREK_OUT = "35_cage_zveryok_out"; 



	/// <summary>
	/// Every later stage starts hidden, so at first only the portals, the fake lever, the spike
	/// zone and the tips can be reached; the tasks in Start reveal the rest.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "34_career";
		CreateLevelLink(m_zonePortal36Ogre, "36_ogre", Cursor.Type.MoveUp);
		CreateLevelLink(m_zonePortalBack, "34_career", Cursor.Type.MoveDown);

		Debug.Log ("startLoc35");
		m_zoneLever.Hide();
		m_zoneUseHammer.Hide();
		m_zoneOpenCage.Hide();
		m_zoneFindSlingshot.Hide();
		m_zoneFindEmblema.Hide();

		m_Molotok4.StopAndHide();
		m_PodemBezKostilya3.StopAndHide();
		m_podemKletki5.StopAndHide();
		m_kletkaOpen2.StopAndHide();
		m_IDLETulzaVRuke4.StopAndHide();
		m_dreamscopeRegionRune.Hide();
		m_IDLEUpCloseDoor5.StopAndHide();
		m_Prijok3.StopAndHide();
		m_foreground13.StopAndHide();
		m_dreamscopeRegionLock.Hide();
		m_spikenail212.Hide();
	}
	
	public override void Start()
	{
		base.Start();

		PlayRandomAnimation( m_Skolopendra6, new Vector2( 1.2f, 12.0f ) );

		AudioSystem.StopMusic();
		// The ambient loop started here is stopped again in OnLeave.
		AudioSystem.PlayInternoise("35/35_internoise");

		ShowTipOnClick(m_zoneCageTip, "35_cage_tip");


		// The fake lever lifts the empty cage and then puts the scene back as it was, so it can be
		// pulled again until the hammer task hides it.
		m_zoneLeverFake.onMouseClick += ( MouseResponder click ) =>
		{
			m_zoneLeverFake.Hide();
			m_Kletka_IDLEVnizu2.StopAndHide();
			m_foreground13.StopAndHide();
			m_PodemBezKostilya3.ShowAndPlay();

			AudioSystem.PlaySound("35/35_raise_the_empty_cage");
			ShowTip("35_lever_fake_tip");


			m_PodemBezKostilya3.onFinish += (CompositionSequence fin) =>
			{
				m_PodemBezKostilya3.StopAndHide(); 
				m_Kletka_IDLEVnizu2.ShowAndPlay();
				m_spikenail212.Hide();
				m_zoneLeverFake.Show();
			};
		};

		ShowTipOnClick(m_zoneUseSpike, "35_spike_tip");
		// Only a fresh use plays the insert sound; both paths leave the hammer shown idle and its
		// zone open.
		AddApplyToolTask("36_spike_nail", m_zoneUseSpike,(Task task) =>
		{
			if (!task.complete)
			{
				AudioSystem.PlaySound("35/35_insert_spike");
			}
			m_zoneUseSpike.Hide();
			m_Molotok4.Show();//	Молот IDLE
			m_zoneUseHammer.Show();
		}, false);



		ShowTipOnClick(m_zoneUseHammer, "35_hammer_tip");
		// On a fresh use the real lever waits for the hammer animation to finish; an already
		// complete task rewinds the sequence and shows the nail and lever at once.
		AddApplyToolTask("34_hammer", m_zoneUseHammer,(Task task) =>
		{
			m_zoneUseHammer.Hide();
			if (!task.complete)
			{
				m_Molotok4.Play();
				// Hiding the fake lever here keeps the two levers from being offered together.
				m_zoneLeverFake.Hide();

				AudioSystem.PlaySound("35/35_use_hammer");
				m_Molotok4.onFinish += (CompositionSequence fin_molotok) =>
				{
					m_spikenail212.Show();
					m_zoneLever.Show();
				};
			}else
			{

				m_Molotok4.Rewind (true);
				m_spikenail212.Show();
				m_zoneLever.Show();
				m_zoneLeverFake.Hide();


			}
		}, false);




		// Both branches end in the same state: cage raised, door idle, lock dreamscope region and
		// slingshot search shown, and goal 11 moved from bit 0x1 to bit 0x2. Only the fresh branch
		// gets there through the raise animation and sound.
		AddTriggerTask(m_zoneLever, (Task task) =>
		{
			m_zoneLever.Hide();
			m_Kletka_IDLEVnizu2.StopAndHide();
			m_zoneCageTip.Hide();
			m_foreground13.StopAndHide();
			if (!task.complete)
			{
				m_podemKletki5.ShowAndPlay();

				AudioSystem.PlaySound("35/35_raise_the_full_cage");


				m_podemKletki5.onFinish += (CompositionSequence fin_podem) =>
				{
					m_podemKletki5.Stop();
					m_foreground13.ShowAndPlay();
					m_podemKletki5.StopAndHide();

					m_IDLEUpCloseDoor5.ShowAndPlay();
					
					m_dreamscopeRegionLock.Show();
					Dreamscope.ShowChargedIfNeeded(this);

					m_zoneFindSlingshot.Show();
					// Goal updates are skipped when IngamePanel has no instance.
					if (IngamePanel.instance != null)
					{
						IngamePanel.instance.CompleteGoal(11,0x1);				
						IngamePanel.instance.AddGoal(11,0x2);
					}

				};
			}else
			{
				m_podemKletki5.Show();
				m_podemKletki5.Rewind(false);
				m_podemKletki5.Rewind(true);
				m_podemKletki5.StopAndHide();

				m_foreground13.ShowAndPlay();
				m_IDLEUpCloseDoor5.ShowAndPlay();
				
				
				m_dreamscopeRegionLock.Show();
				Dreamscope.ShowChargedIfNeeded(this);

				m_zoneFindSlingshot.Show();
				if (IngamePanel.instance != null)
				{
					IngamePanel.instance.CompleteGoal(11,0x1);				
					IngamePanel.instance.AddGoal(11,0x2);
				}
			}
		});


		ShowTipOnClick(m_zoneOpenCage, "35_need_cage_key");
		// This zone is shown only by the slingshot callback. Opening the cage sets
		// GS_CAGE_OPEN_CAGE, so a later run of that callback does not offer this zone again.
		AddApplyToolTask("36_key", m_zoneOpenCage, (Task task) =>
		{
			m_zoneOpenCage.Hide();
			if (!task.complete)
			{
				m_IDLEUpCloseDoor5.StopAndHide();

				m_dreamscopeRegionLock.Hide();

				m_kletkaOpen2.ShowAndPlay();
                AudioSystem.PlaySound("35/35_lock_opened");

				m_kletkaOpen2.onFinish += (CompositionSequence fin_kl) =>
				{
					m_kletkaOpen2.StopAndHide();
					m_IDLETulzaVRuke4.ShowAndPlay();
					//замок открыт рука с тулой

					m_dreamscopeRegionRune.Show();
					Dreamscope.ShowChargedIfNeeded(this);

					m_zoneFindEmblema.Show();
					// SetIfNot leaves the flag as it is if already set, so a repeat does not
					// change it.
					GameState.SetIfNot(GS_CAGE_OPEN_CAGE);
					if (IngamePanel.instance != null)
					{
					IngamePanel.instance.CompleteGoal(11, 0x2);} 
				};
			}else
			{
				// The restore branch reaches the same layers but does not change goal 11.
				m_IDLEUpCloseDoor5.StopAndHide();
				
				m_dreamscopeRegionLock.Hide();
				m_kletkaOpen2.Rewind (true);
				m_kletkaOpen2.StopAndHide();

				m_IDLETulzaVRuke4.ShowAndPlay();
				
				
				m_dreamscopeRegionRune.Show();
				Dreamscope.ShowChargedIfNeeded(this);

				m_zoneFindEmblema.Show();
				GameState.SetIfNot(GS_CAGE_OPEN_CAGE);
			}
		}, false);


		// Clears the raise sequence and offers the key lock unless the cage was opened already.
		AddFindToolTask("35_elastic", m_slingshot3.gameObject, m_zoneFindSlingshot, (Task task) =>
		{
			m_podemKletki5.StopAndHide();

			if( !GameState.Has( GS_CAGE_OPEN_CAGE ) )
				m_zoneOpenCage.Show();
		});

		// Marks the scene complete on either path. Only a fresh find plays the jump, sets
		// GS_CAGE_ZVEREK_OUT and awards achievement part 8 when the jump ends; a completed task
		// awards it at once.
		AddFindToolTask("35_emblema", m_runa3503.gameObject, m_zoneFindEmblema, (Task task) =>
		{
			m_zoneFindEmblema.Hide();
			Map.CompleteScene("35_cage");
			if (!task.complete)
			{
				m_IDLETulzaVRuke4.StopAndHide();
				m_dreamscopeRegionRune.Hide();
				Dreamscope.ShowChargedIfNeeded(this);

				m_Prijok3.ShowAndPlay();

				AudioSystem.PlaySound("35/35_malish_jamp");
				m_Prijok3.onFinish += (CompositionSequence finish) =>
				{
					AudioSystem.StopSound("35/35_malish_jamp");
					AchievementsScreen.FindNewAchievementPart(8);

				};

				GameState.SetIfNot(GS_CAGE_ZVEREK_OUT);
			}else
			{
				AchievementsScreen.FindNewAchievementPart(8);
			}
		});



		// Runs last so its flag check sees the state after every task above has restored itself.
		ValidateLayers();
	}
	public override void OnLeave()
	{
		base.OnLeave();

		AudioSystem.StopInternoise();
	}

	/// <summary>
	/// A zoom may change game state, so layers are rechecked when it closes.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
	
	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// Once the jump has happened, the hand idle and rune region give way to the jump sequence,
		// shown at its rewound frame instead of played.
		if( GameState.Has( GS_CAGE_ZVEREK_OUT ) )
		{
			m_IDLETulzaVRuke4.StopAndHide();
			m_dreamscopeRegionRune.Hide();
			Dreamscope.ShowChargedIfNeeded(this);
			m_Prijok3.Show();
			m_Prijok3.Rewind(true);
		}


	}
}

/*
 * Runs the smithy location, where a generator, forge and mould produce a billet. First a handle is
 * applied, and clicking it starts the generator and reveals the horn zoom. When the horn zoom has
 * marked the iron molten and the matrix is in place, clicking the metal plays the pour. The tongs
 * then take "20_matrix". ValidateLayers derives which zones are visible from GameState flags, so
 * it runs after Start, after the matrix and metal tasks, and whenever a zoom closes. That way
 * flags set inside zooms take effect on return. OnLeave stops the looping generator and bellows
 * sounds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class Scene_19_smithy : QuestScene
{
	/// <summary>
	/// GameState keys for the smithy stages, read back by ValidateLayers.
	/// </summary>
	public const string GS_MATRIX_APPLY					= "19_smithy_matrix_apply";
	public const string GS_ANIM_MOLTEN_IRON_PLAY		= "19_smithy_anim_molten_iron_play";
	public const string GS_BILLET_UP					= "19_smithy_billet_up";
	public const string GS_GENERATOR_WORKED				= "19_smithy_generator_work";
	public const string GS_CLICK_ON_METAL				= "19_click_on_metal";
	[SerializeField]ActiveZone m_zonePortalBack;
	
	[SerializeField]ActiveZone m_zoneMatrix;
	[SerializeField]ActiveZone m_zoneApplyHandle;
	[SerializeField]ActiveZone m_zoneApplyMatrix;
	[SerializeField]ActiveZone m_zoneApplyTongs;
	
	[SerializeField]ActiveZone m_zoomeBench;
	[SerializeField]ActiveZone m_zoomHorn;

	[SerializeField]ActiveZone m_zoneHandle;
	[SerializeField]ActiveZone m_zoneBour;
	[SerializeField]ActiveZone m_zoneMetalFalse;
	[SerializeField]ActiveZone m_zoneGornIsOff;

	[SerializeField]ActiveZone m_zoneUseLadle;
	[SerializeField]ActiveZone m_zoneFindLadle;

	[SerializeField]ActiveZone m_zoneNote191;
	[SerializeField]Sprite m_layerMatrix;
	[SerializeField]Sprite m_layerApplyMatrix;
	[SerializeField]Sprite m_layerTiski1;
	[SerializeField]Sprite m_layerTiski2;
	[SerializeField]GameContainer m_layerDarkSprites;
	[SerializeField]Sprite m_layerLadle;

	[SerializeField]CompositionSequence m_GornFireIdle4;
	[SerializeField]CompositionSequence m_MehaIdle3;
	[SerializeField]CompositionSequence m_Muraha11;
	[SerializeField]CompositionSequence m_NalivaetcyaMetal1;
	[SerializeField]CompositionSequence m_Ruchka2;
	[SerializeField]CompositionSequence m_RuchkaDvigatelya2;

	/// <summary>
	/// Passed with "track103" to PlayMusic in Start.
	/// </summary>
	List<string> randomMusic = new List<string>
	{
		"track02",
		"track01",
		"track101",
		"track104",
		"track105"
	};

	
	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "18_entrance_tower";
		
		CreateLevelLink(m_zonePortalBack, "18_entrance_tower", Cursor.Type.MoveDown);


		CreateZoomLink(m_zoomeBench, "19_zoom_banch");
		CreateZoomLink(m_zoomHorn, "19_zoom_horn");

		// The horn zoom stays hidden until the generator runs; the tongs zone stays hidden until
		// the pour finishes.
		m_zoomHorn.Hide();
		m_zoneApplyTongs.Hide();
		m_zoneHandle.Hide();
		m_zoneBour.Hide();
		m_zoneMetalFalse.Hide();


		m_layerApplyMatrix.Hide();
		m_layerTiski2.Hide();

		m_MehaIdle3.Stop();
		m_Ruchka2.StopAndHide();
		m_RuchkaDvigatelya2.StopAndHide();
		m_NalivaetcyaMetal1.Stop();
		m_GornFireIdle4.Hide();
	}
	
	public override void Start()
	{
		base.Start();

        AudioSystem.StopInternoise();
		AudioSystem.PlayMusic("track103", randomMusic);
		// Assignment, not +=, so any handler already on this zone is replaced.
		m_zoneNote191.onMouseClick = delegate(MouseResponder click)
		{
			ShowPostCard("post_19_1", null);
		};

		// Hint entries tie the horn and bench zooms to their mini-quest flags.
		GlobalHint.RegisterMiniQuestInfo(name, m_zoomHorn.name, "mq_19_need_to_apply_horn", true);
		GlobalHint.RegisterMiniQuestInfo(name, m_zoomeBench.name, "mq_19_need_to_drill", true);

		PlayRandomAnimation(m_Muraha11);

		ShowTipOnClick(m_zoneGornIsOff, "19_horn_no_power");

		AddFindToolTask("19_empty_bucket", 				    m_layerLadle.gameObject, 							 		m_zoneFindLadle, delegate(Task task)
		{
			m_zoneFindLadle.Hide();
		});

		ShowTipOnClick(m_zoneUseLadle, "19_need_bucket");
		// The zone is hidden in both branches, but the water bucket is only added the first time.
		AddApplyToolTask("19_empty_bucket", m_zoneUseLadle, delegate(Task task)
		{
			m_zoneUseLadle.Hide();
			if (!task.complete)
			{
				ToolFoundScreen.Show(Tools.Add("19_bucket_water"), delegate(ToolFoundScreen f)
				{
					InventoryPanel.Reload(true);
				});
			}
		}, false);

		ShowTipOnClick(m_zoneApplyHandle, "19_need_handle");
		// In both branches the handle is shown on a fixed frame (rewound to 0.17 and stopped), and
		// its trigger zone is enabled; only the first time plays the sound.
		AddApplyToolTask("20_handle", m_zoneApplyHandle, delegate(Task task)
		{


			if (!task.complete)
			{
                AudioSystem.PlaySound("19/19_insert_handle");
			}

			m_Ruchka2.Show();
			m_Ruchka2.Rewind(0.17f);
			m_Ruchka2.Stop();

			
			m_zoneHandle.Show();
			m_zoneApplyHandle.Hide();
		}, false);

		// Starts the generator. Both branches set GS_GENERATOR_WORKED and start looping sounds,
		// which OnLeave stops.
		AddTriggerTask(m_zoneHandle, delegate(Task task)
		{
			if (!task.complete)
			{
				Debug.Log("clikc on handle");
				m_zoneHandle.Hide();
				m_zoneGornIsOff.Hide();
				m_zoomHorn.Show();

				m_MehaIdle3.Play();
				m_Ruchka2.Play();

				m_RuchkaDvigatelya2.ShowAndPlay();

                AudioSystem.PlaySound("19/19_rotate_handle");
                AudioSystem.PlaySound("19/19_generator_2", true);
                AudioSystem.PlaySound("19/19_meha_2", true);

				m_zoneHandle.Hide();
                GameState.Set(GS_GENERATOR_WORKED);
                Debug.Log("generator_started");
			}
			else
			{
				m_zoneHandle.Hide();
				m_zoomHorn.Show();
				m_MehaIdle3.Play();
				m_zoneGornIsOff.Hide();


				m_Ruchka2.Rewind(true);
				m_RuchkaDvigatelya2.ShowAndPlay();
                GameState.Set(GS_GENERATOR_WORKED);
                AudioSystem.PlaySound("19/19_generator_2", true);
                AudioSystem.PlaySound("19/19_meha_2", true);
			}
		}, Cursor.Type.HandAnimated);

		AddFindToolTask("19_matrix_empty", 		    		m_layerMatrix.gameObject, 				       				      m_zoneMatrix, null);
		ShowTipOnClick(m_zoneApplyMatrix, "19_matrix_place");
		// Recording GS_MATRIX_APPLY and revalidating lets the metal zone appear if the iron is
		// already molten.
		AddApplyToolTask("19_matrix_empty", m_zoneApplyMatrix, delegate(Task task)
		{
			m_zoneApplyMatrix.Hide();
			m_layerApplyMatrix.Show();
			if (!task.complete)
			{
                AudioSystem.PlaySound("19/19_inser_matrix");
			}
            GameState.SetIfNot(GS_MATRIX_APPLY);
			ValidateLayers();
		}, false);




		ShowTipOnClick(m_zoneApplyTongs, "19_need_tongs");
		AddApplyToolTask("17_tongs", m_zoneApplyTongs, delegate(Task task)
		{
			m_zoneApplyTongs.Hide();
			m_layerApplyMatrix.Hide();
			// This guard makes "20_matrix" be granted only once; the drill hint and tip follow
			// once the screen closes.
			if (!GameState.Has(GS_BILLET_UP))
			{
				GameState.SetIfNot(GS_BILLET_UP);
				GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
				ToolFoundScreen.Show(Tools.Add("20_matrix"), delegate(ToolFoundScreen tfs)
				{
					GameState.SetIfNot("mq_19_need_to_drill");
					InventoryPanel.Reload(true);
                    ShowTip("19_need_drill_stanok");
				});
			}
		}, false);

		ShowTipOnClick(m_zoneMetalFalse, "19_horn_ready");


		// Both branches record the metal click and revalidate, which starts the pour when the
		// matrix is in place.
		AddTriggerTask(m_zoneBour, delegate(Task task)
		{
			if (!task.complete)
			{
				Debug.Log("clikc on metal");
				m_zoneBour.Hide();
                GameState.SetIfNot(GS_CLICK_ON_METAL);
				ValidateLayers();
			}
			else
			{
				m_zoneBour.Hide();
                GameState.SetIfNot(GS_CLICK_ON_METAL);
				ValidateLayers();
			}
		}, Cursor.Type.HandAnimated);

		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

      


        // Stops this sound and revalidates so changes made while zoomed show at once.
        AudioSystem.StopSound("19/19_coal_idle");

        ValidateLayers();
	}

    public override void OnLeave()
    {
        base.OnLeave();

        AudioSystem.StopSound("19/19_meha_2");
        AudioSystem.StopSound("19/19_generator_2");
    }

    public override void ValidateLayers()
	{
		base.ValidateLayers();

		Debug.Log("validation_loc");
        // Molten iron but no metal click yet: the horn zoom is replaced by a tip-only zone.
        if (GameState.Has("19_zoom_horn_iron_molten") && !GameState.Has(GS_CLICK_ON_METAL))
		{
			m_zoomHorn.Hide();
			m_zoneMetalFalse.Show();
		}

        // Runs after the block above, so once the matrix is also placed the tip zone is swapped
        // for the clickable metal.
        if (GameState.Has("19_zoom_horn_iron_molten") && GameState.Has(GS_MATRIX_APPLY) && !GameState.Has(GS_CLICK_ON_METAL))
		{
			m_zoneMetalFalse.Hide();
			m_zoneBour.Show();
		}

        // The animation flag is set only in onFinish, so until the pour ends this block runs again
        // on each validation.
        if (GameState.Has(GS_CLICK_ON_METAL) && GameState.Has(GS_MATRIX_APPLY) && !GameState.Has(GS_ANIM_MOLTEN_IRON_PLAY))
        {
            Debug.Log("metal polilsya");
            m_NalivaetcyaMetal1.Play();
            AudioSystem.PlaySound("19/19_liquid_metall");
            m_zoneBour.Hide();
            m_NalivaetcyaMetal1.onFinish += delegate(CompositionSequence finish)
            {
                GameState.SetIfNot(GS_ANIM_MOLTEN_IRON_PLAY);
                m_zoneApplyTongs.Show();
            };
        }
		

        // On a revisit after the pour but before the billet is taken, the tongs zone is restored.
        if (GameState.Has(GS_ANIM_MOLTEN_IRON_PLAY) && !GameState.Has(GS_BILLET_UP))
        {
            m_zoneApplyTongs.Show();
		}



		// The bench zoom's billet flag swaps the vise layers.
		if (GameState.Has("19_zoom_banch_billet_down"))
		{
			m_layerTiski2.Show();
			m_layerTiski1.Hide();
		}

		// Once the horn is burning the dark overlay is removed.
		if (GameState.Has("19_zoom_horn_is_on_fire"))
		{
			Debug.Log("fire is on");
			m_layerDarkSprites.Hide();
		}
	}


}

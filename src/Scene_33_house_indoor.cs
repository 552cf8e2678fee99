/*
 * Runs the indoor room of location 33 as a chain of find and apply tasks. Finding the empty bowler
 * opens the oven: bowler, then mortar powder, then fireplace bellows. The bellows start a boiling
 * pot and reveal the decoction, which unlocks the spray step on the roots. Clearing the roots
 * (GS_ROOTS_OFF) and placing the basket (GS_BASKET_ON) together open the portal to "34_career".
 * ValidateLayers maps GameState flags, many of them set in the bag, spray, pounder and door zooms,
 * onto sprite and zone visibility. It runs on Start, after every zoom closes and after
 * state-changing tasks. A door animation opens the zone leading to the "33_HO" scene, and
 * completing that scene hides the zone again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_33_house_indoor : QuestScene
{
	/// <summary>
	/// GameState keys written by this scene; ValidateLayers reads them to open the career portal
	/// and restore the door.
	/// </summary>
	public const string GS_ROOTS_OFF = "33_roots_off";
	public const string GS_BASKET_ON = "33_basket_on";
	public const string GS_DOORS_OPENED = "33_doors_opened";

	[SerializeField] private ActiveZone m_zonePortal34Career;
	[SerializeField] private ActiveZone m_zonePortalBack;

	[SerializeField] private ActiveZone m_zoneZoomBag;
	[SerializeField] private ActiveZone m_zoneZoomPounder;
	[SerializeField] private ActiveZone m_zoneZoomSpray;
	[SerializeField] private ActiveZone m_zoneZoomDoor;

	[SerializeField] private ActiveZone m_zoneFindChair;
	[SerializeField] private ActiveZone m_zoneFindEmptyBowler;
	[SerializeField] private ActiveZone m_zoneUseBowlder;
	[SerializeField] private ActiveZone m_zoneUseMeha;
	[SerializeField] private ActiveZone m_zoneUseSpray;
	[SerializeField] private ActiveZone m_zoneUsePowder;
	[SerializeField] private ActiveZone m_zoneFindOtvar;
	[SerializeField] private ActiveZone m_zoneFindMushrooms;
	[SerializeField] private ActiveZone m_zoneUsedBasket;
	[SerializeField] private ActiveZone m_zone_HO;
	[SerializeField] private ActiveZone m_zoneFakeUsedMeha;

	[SerializeField] private Sprite m_layerChair;
	[SerializeField] private Sprite m_layerEmptyBowler;
	[SerializeField] private Sprite m_layerBagHole;
	[SerializeField] private Sprite m_layerBagLeafs;
	[SerializeField] private Sprite m_layerMushroonsSmall;
	[SerializeField] private Sprite m_layerPetalsSmall;
	[SerializeField] private Sprite m_layerLeavesSmall;
	[SerializeField] private Sprite m_layerMortairSmall;
	[SerializeField] private Sprite m_layerMortairPowder;
	[SerializeField] private Sprite m_layerPonder;
	[SerializeField] private Sprite m_layerBottle;
	[SerializeField] private Sprite m_layerOtvar;
	[SerializeField] private Sprite m_layerSprayOn;
	[SerializeField] private Sprite m_layerSprayHead;
	[SerializeField] private Sprite m_layerWateringcan;
	[SerializeField] private GameContainer m_layerMushrooms;
	[SerializeField] private Sprite m_kvadrat0002111247;
	[SerializeField] private Sprite m_basket3;

	[SerializeField] private CompositionSequence m_Meha3;
	[SerializeField] private CompositionSequence m_nasipaemPorowek2;
	[SerializeField] private CompositionSequence m_Korni1;
	[SerializeField] private CompositionSequence m_IDLEKipit4;
	[SerializeField] private CompositionSequence m_dverOpen1;

	/// <summary>
	/// Track list passed to PlayMusic together with "track01" as the first track.
	/// </summary>
	private List<string> randomMusic = new List<string> { "track02", "track01", "track101", "track104", "track105" };


	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "32_tree_house";

		CreateLevelLink(m_zonePortal34Career, "34_career", Cursor.Type.MoveDown);
		CreateLevelLink(m_zonePortalBack, "32_tree_house", Cursor.Type.MoveDown);
		// The portal to the hidden-object scene is hidden in Awake and shown only after the door
		// opens.
		CreateLevelLink (m_zone_HO, "33_HO", Cursor.Type.MoveUp);
		CreateZoomLink(m_zoneZoomBag, "33_zoom_bag");
		CreateZoomLink(m_zoneZoomSpray, "33_zoom_spray");
		CreateZoomLink(m_zoneZoomPounder, "33_zoom_pounder");
		CreateZoomLink(m_zoneZoomDoor, "33_zoom_door");

		m_nasipaemPorowek2.StopAndHide();
        m_Meha3.StopAndHide();
		m_Korni1.Stop();
		m_IDLEKipit4.StopAndHide();
		m_dverOpen1.Stop();


		Debug.Log("startLoc33");

		m_layerBagHole.Hide();
		m_layerBagLeafs.Hide();
		m_layerLeavesSmall.Hide();
		m_layerMushroonsSmall.Hide();
		m_layerPetalsSmall.Hide();
		m_layerPonder.Hide();
		m_layerMortairPowder.Hide();
		m_kvadrat0002111247.Hide();
		m_basket3.Hide();
		m_layerOtvar.Hide();
		m_layerSprayOn.Hide();
		m_layerWateringcan.Hide();
		m_zoneUseBowlder.Hide();
		m_zonePortal34Career.Hide();
		m_zoneUseMeha.Hide();
		m_zoneUsePowder.Hide();
		m_zoneFindOtvar.Hide();
		m_zone_HO.Hide();
		m_zoneFakeUsedMeha.Hide();
		
	}
	public override void Start()
	{
		base.Start();


        AudioSystem.PlayMusic("track01", randomMusic);

		AddFindToolTask("33_chair", m_layerChair.gameObject, m_zoneFindChair, delegate
		{

		});

		AddFindToolTask("33_mushrooms", m_layerMushrooms.gameObject, m_zoneFindMushrooms, delegate
		{


		});


		AddFindToolTask("33_empty_bowler", m_layerEmptyBowler.gameObject, m_zoneFindEmptyBowler, delegate
		{

			//тут видны 2 зоны для использования 1 - бутыль с водой и 2 - фальшивый камин с мехом (нет на него реакции)
			m_zoneUseBowlder.Show();
			// The fake fireplace zone catches bellows use before powder is in the pot. The powder
			// step hides it.
			m_zoneFakeUsedMeha.Show();

		});


		// Gives the fake zone an apply-tool task, so that OnWrongTool, which compares task.trigger
		// with this zone, can react to tools used on it.
		AddApplyToolTask("02_red_key", m_zoneFakeUsedMeha, delegate
		{


		}, false);




		ShowTipOnClick(m_zoneUseBowlder, "33_oven_tip_1");
		AddApplyToolTask("32_water_bowler", m_zoneUseBowlder, delegate (Task task)
		{

			m_zoneUseBowlder.Hide();


			m_nasipaemPorowek2.Show();
			// The sound plays only on a fresh completion. The complete path just restores the
			// visuals.
			if (!task.complete) {
				AudioSystem.PlaySound("33/33_put_bowler");
			}
			// The powder-pouring sequence is shown but held still until the powder step plays it
			// or jumps it forward.
			m_nasipaemPorowek2.Rewind(false);
			m_nasipaemPorowek2.Stop();

			m_zoneUsePowder.Show();



		}, false);

		ShowTipOnClick(m_zoneUsePowder, "33_oven_tip_2");
		AddApplyToolTask("33_mortar_powder", m_zoneUsePowder, delegate (Task task)
		{
			m_zoneUsePowder.Hide();

			// A fresh use plays the pouring with its sound; an already complete task jumps the
			// sequence with Rewind(true) and makes no sound.
			if (!task.complete)
			{
				m_nasipaemPorowek2.Play();
				AudioSystem.PlaySound("33/33_put_powder");
			}
			else {
				m_nasipaemPorowek2.Rewind(true);
			}

			// The real bellows zone replaces the fake one from here on.
			m_zoneUseMeha.Show();

			m_zoneFakeUsedMeha.Hide();


		}, false);

		ShowTipOnClick(m_zoneUseMeha, "33_oven_tip_3");
		AddApplyToolTask("32_fireplace_fur", m_zoneUseMeha, delegate (Task task) {

			m_zoneUseMeha.Hide();

			// Fresh use: the bellows animation runs and, on finish, hands over to the boiling idle
			// loop and reveals the decoction. The zone is hidden above, so the handler is attached
			// once.
			if (!task.complete) {
				m_Meha3.ShowAndPlay();
				AudioSystem.PlaySound("33/33_fur_worked");

				m_Meha3.onFinish += delegate (CompositionSequence finbowld)
				{
					m_Meha3.StopAndHide();
					m_IDLEKipit4.ShowAndPlay();

					// The looping boil sound started here is stopped when the decoction is taken,
					// and also in OnLeave.
					AudioSystem.PlaySound("33/33_bowlder_idle", true);

					//зона для поиска появляется ТОЛЬКО если с варом сделать вышеперечисленные действия
					m_zoneFindOtvar.Show();
				};

			}
			else {
				m_Meha3.StopAndHide();
				m_IDLEKipit4.ShowAndPlay();

				//зона для поиска появляется ТОЛЬКО если с варом сделать вышеперечисленные действия
				m_zoneFindOtvar.Show();
			}



		}, false);



		AddFindToolTask("33_otvar", m_zoneFindOtvar, delegate
		{


			// Taking the decoction ends the boiling, removes the pot visuals and opens the spray
			// step on the roots.
			m_IDLEKipit4.StopAndHide();

			AudioSystem.StopSound("33/33_bowlder_idle");

			m_nasipaemPorowek2.Hide();







			m_zoneUseSpray.Show();





		});



		ShowTipOnClick(m_zoneUseSpray, "33_roots_tip");



		AddApplyToolTask("33_spray_otvar", m_zoneUseSpray, delegate (Task task) {

			m_zoneUseSpray.Hide();

			if (!task.complete)
			{
				m_Korni1.Play();
				AudioSystem.PlaySound("33/33_use_spray");

				m_Korni1.onFinish += delegate (CompositionSequence korni)
				{

					// ValidateLayers runs right after the flag is set, so the career portal opens
					// immediately if the basket is already placed.
					GameState.SetIfNot(GS_ROOTS_OFF);
					ValidateLayers();

				};
			}
			else {

				m_Korni1.Rewind();
				m_Korni1.Rewind(true);
				GameState.SetIfNot(GS_ROOTS_OFF);
				ValidateLayers();



			}



		}, false);



		ShowTipOnClick(m_zoneUsedBasket, "33_need_basket_tip");
		AddApplyToolTask("32_basket", m_zoneUsedBasket, delegate (Task task) {

			m_zoneUsedBasket.Hide();

			m_basket3.Show();
			GameState.SetIfNot(GS_BASKET_ON);
			ValidateLayers();


		}, false);




		ValidateLayers();
	}



	public override void OnLeave()
	{
		base.OnLeave();
		// Stops the boil loop, which would otherwise keep playing after leaving the room.
		AudioSystem.StopSound("33/33_bowlder_idle");
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
		Debug.Log("validate_layers_play");
	}

	public override void OnWrongTool(ApplyToolTask task)
	{
		// Item-specific tips for two wrong tools: the pruning shears on the roots and the bellows
		// on the fake fireplace zone. Any other wrong tool gets no tip from here.
		if (task.trigger == m_zoneUseSpray && GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "32_sekator")
		{
			ShowTip("33_use_sekator_on_roots");
		}

		if (task.trigger == m_zoneFakeUsedMeha && GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "32_fireplace_fur")
		{
			ShowTip("33_fake_used_fure");
		}

	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// Every frame the fake fireplace zone gets z = -50 while the fireplace bellows are the
		// active tool, and 0 otherwise.
		if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "32_fireplace_fur")
		{
			m_zoneFakeUsedMeha.z = -50;
		}
		else
		{
			m_zoneFakeUsedMeha.z = 0;
		}

	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		Debug.Log("running validate");

		// The bag blocks run in order, so "33_zoom_bag_disabled" hides the leaves that the
		// scissors flag showed.
		if (GameState.Has("30_bag_scissors_used"))
		{

			m_layerBagHole.Show();
			m_layerBagLeafs.Show();


		}

		if (GameState.Has("33_zoom_bag_disabled"))
		{

			m_layerBagLeafs.Hide();


		}

		if (GameState.Has("33_zoom_spray_watercan_ok"))
		{

			m_layerWateringcan.Show();

		}

		// The spray flags are checked in order. The decoction replaces the watering can, and
		// picking up the spray removes bottle, decoction and spray together.
		if (GameState.Has("33_zoom_spray_otvar_ok"))
		{

			m_layerWateringcan.Hide();
			m_layerOtvar.Show();

		}

		if (GameState.Has("33_zoom_spray_head_ok"))
		{

			m_layerSprayHead.Hide();
			m_layerSprayOn.Show();




		}

		if (GameState.Has("33_zoom_spray_picked"))
		{

			m_layerOtvar.Hide();
			m_layerBottle.Hide();
			m_layerSprayOn.Hide();


		}

		// The door animation plays only when the door zoom is solved, the sleeping powder has not
		// been taken and the door is not yet marked open. Its finish handler sets GS_DOORS_OPENED
		// and reveals the hidden-object zone.
		if (GameState.Has("33_zoom_door_opened") && !Tools.Have("33_sleeping_powder") && !GameState.Has(GS_DOORS_OPENED))
		{
			m_kvadrat0002111247.Show();
			//проигрываем видео
			m_dverOpen1.Play();
			AudioSystem.PlaySound("33/33_open_door_magic");
			//анимация открывания дверцы
			m_dverOpen1.onFinish += delegate (CompositionSequence fin_door)
			{
				m_dverOpen1.Rewind(2.29f);
				GameState.SetIfNot(GS_DOORS_OPENED);
				// доступна зона хо
				m_zone_HO.Show();

				AudioSystem.StopSound("33/33_open_door_magic");
			};


		}

		// Restore path. This block snaps the door to 2.0 s once GS_DOORS_OPENED is set.
		if (GameState.Has("33_zoom_door_opened") && GameState.Has(GS_DOORS_OPENED))
		{
			m_dverOpen1.Show();
			AudioSystem.StopSound("33/33_open_door_magic");
			m_dverOpen1.Rewind();
			m_dverOpen1.Rewind(2.0f);
			// The hidden-object zone shown here is hidden again by the "33_ho_complete" block at
			// the end of this method.
			m_zone_HO.Show();
		}




		// The small leaves show only between being put into the pounder and being acted on.
		// Mushrooms and petals get the same result because their "act" checks follow their "put"
		// checks.
		if (GameState.Has("33_zoom_pounder_leaf_put") && !GameState.Has("33_zoom_pounder_leaf_act"))
		{
			m_layerLeavesSmall.Show();
		}

		if (GameState.Has("33_zoom_pounder_leaf_act"))
		{
			m_layerLeavesSmall.Hide();
		}

		if (GameState.Has("33_zoom_pounder_mushrooms_put"))
		{
			m_layerMushroonsSmall.Show();

		}

		if (GameState.Has("33_zoom_pounder_mushrooms_act"))
		{
			m_layerMushroonsSmall.Hide();
		}

		if (GameState.Has("33_zoom_pounder_petals_put"))
		{
			m_layerPetalsSmall.Show();

		}


		if (GameState.Has("33_zoom_pounder_petals_act"))
		{
			m_layerPetalsSmall.Hide();
		}

		if (GameState.Has("33_zoom_pounder_ponder_put"))
		{
			m_layerPonder.Show();
		}

		// Once the ingredients are in the mortar, the pounder sprite is hidden and the mortar
		// switches from empty to powdered.
		if (GameState.Has("33_zoom_pounder_ingridients_in_mortair"))
		{
			m_layerPonder.Hide();
		}

		if (GameState.Has("33_zoom_pounder_ingridients_in_mortair"))
		{
			m_layerMortairSmall.Hide();
			m_layerMortairPowder.Show();
		}

		// After the mortar powder is in the inventory, its sprite is no longer shown in the room.
		if (Tools.Have("33_mortar_powder"))
		{
			m_layerMortairPowder.Hide();
		}


		// The career portal needs both the roots cleared and the basket placed, and whichever
		// comes second reveals it.
		if (GameState.Has(GS_ROOTS_OFF) && GameState.Has(GS_BASKET_ON))
		{
			m_zonePortal34Career.Show();
		}




		if (GameState.Has("33_ho_complete")) {



			m_zone_HO.Hide();
			Map.CompleteScene("33_house_indoor"); // закрываем сцену когда HO завершен и мы возвращаемся
		}
	}


    /// <summary>
    /// The global hint points at the hidden-object entrance while the door is solved and the
    /// sleeping powder is still not held; otherwise the base candidate is used.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
		if (GameState.Has("33_zoom_door_opened") && !Tools.Have("33_sleeping_powder")) {
			return m_zone_HO.globalPos;
		}

		return base.GlobalHintCandidate();
    }
}

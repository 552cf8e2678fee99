/*
 * Drives a mortar close-up in three stages, each tracked by GameState flags. First, four
 * ingredients are applied from the inventory, and each is placed as a stopped sequence. Once all
 * four are in, ValidateLayers opens a trigger zone for each ingredient still to be tipped in. Once
 * all three are tipped in, it opens the pestle zone, which grinds them and then offers mortar
 * powder to collect; collecting it disables the zoom. Each handler sets its flag before calling
 * ValidateLayers, so the same checks rebuild the scene on return.
 */
using UnityEngine;

public class Scene_33_zoom_pounder : ZoomSceneWide
{
	// static
	public const string GS_LEAF_PUT = "33_zoom_pounder_leaf_put";
	public const string GS_PETALS_PUT = "33_zoom_pounder_petals_put";
	public const string GS_MUSHROOMS_PUT = "33_zoom_pounder_mushrooms_put";
	public const string GS_PONDER_PUT = "33_zoom_pounder_ponder_put";
	public const string GS_INGRIDIENTS_IN_MORTAIR = "33_zoom_pounder_ingridients_in_mortair";
	public const string GS_LEAF_ACT = "33_zoom_pounder_leaf_act";
	public const string GS_PETALS_ACT = "33_zoom_pounder_petals_act";
	public const string GS_MUSHROOMS_ACT = "33_zoom_pounder_mushrooms_act";
	
	[SerializeField] private ActiveZone m_zoneUseLeafs;
	[SerializeField] private ActiveZone m_zoneUseMushrooms;
	[SerializeField] private ActiveZone m_zoneUsePetals;
	[SerializeField] private ActiveZone m_zoneUsePonder;
	[SerializeField] private ActiveZone m_zonePonder;
	[SerializeField] private ActiveZone m_zoneActionLeafs;
	[SerializeField] private ActiveZone m_zoneActionMushrooms;
	[SerializeField] private ActiveZone m_zoneActionPetals;
	[SerializeField] private ActiveZone m_zoneFindMortair;
	[SerializeField] private ActiveZone m_zoneMortairTip;
	[SerializeField] private ActiveZone m_zonePostcard;

	[SerializeField] private GameContainer m_layerPonder;
	[SerializeField] private Sprite m_layerMortair;
	
	[SerializeField] private GameContainer m_mortar8;
	[SerializeField] private Sprite m_corolla3;

	// postcard
	[SerializeField] private Sprite m_layerPostcard;

	[SerializeField] private CompositionSequence m_foliage6;
	[SerializeField] private CompositionSequence m_mushrooms5;
	[SerializeField] private CompositionSequence m_Petas7;
	
	[SerializeField] private CompositionSequence m_stupkaLeaves3;
    [SerializeField] private CompositionSequence m_StupkaMushrooms4;
	[SerializeField] private CompositionSequence m_StupkaPetas2;

	// ################################################
	// scene methods
		
	// awake
	public override void Awake()
	{
		base.Awake();

		Debug.Log("startLoc33_zoom_pounder");

		// Every ingredient and mortar sequence starts stopped and hidden; the apply and action
		// handlers show them later.
		m_foliage6.StopAndHide();
		m_mushrooms5.StopAndHide();
		m_Petas7.StopAndHide();

		m_stupkaLeaves3.StopAndHide();
		m_StupkaMushrooms4.StopAndHide();
		m_StupkaPetas2.StopAndHide();

		m_layerPostcard.Hide();

		// The action, pestle and find zones stay hidden until ValidateLayers or a later handler
		// opens them.
		m_layerPonder.Hide();
		m_zonePonder.Hide();
		m_zoneActionPetals.Hide();
		m_zoneActionMushrooms.Hide();
		m_zoneActionLeafs.Hide();
		m_zoneFindMortair.Hide();
	}
	
	// start
	public override void Start()
	{
		base.Start();
		
		m_zoneMortairTip.cursor = Cursor.Type.Apply;
		
		ShowTipOnClick(m_zoneUseLeafs, "33_pounder_tip");
		ShowTipOnClick(m_zoneUseMushrooms, "33_pounder_tip");
		ShowTipOnClick(m_zoneUsePetals, "33_pounder_tip");
		ShowTipOnClick(m_zoneUsePonder, "33_pounder_tip");

		// This counter is shared by the three action handlers below, and each decrements it before
		// use. So the first ingredient tipped in gets z -5, the second -6 and the third -7: the
		// order the player chooses decides their depth.
		int m_countIngridients = -4;

		m_zonePostcard.onMouseClick += delegate(MouseResponder click)
		{
			Debug.Log("postcard click");
			ShowPostCard(m_layerPostcard);
		};
		
		AddApplyToolTask("33_green_leaves", m_zoneUseLeafs, delegate(Task task)
		{
			Debug.Log("leaves_apply");
			m_zoneUseLeafs.Hide();
            m_foliage6.Show();
			if(false == task.complete){
				AudioSystem.PlaySound("33/33_put_ingridient_1");
			}
			// Here the sequence is shown but rewound and stopped. It plays only when its action
			// zone is triggered.
			m_foliage6.Rewind(false);
			m_foliage6.Stop();

            GameState.SetIfNot(GS_LEAF_PUT);
            
            ValidateLayers();

		});

		AddApplyToolTask("33_mushrooms", m_zoneUseMushrooms, delegate(Task task)
		{
			m_zoneUseMushrooms.Hide();
			m_mushrooms5.Show();
			if(false == task.complete){
				AudioSystem.PlaySound("33/33_put_ingridient_2");
			}
			m_mushrooms5.Rewind(false);
			m_mushrooms5.Stop();

            GameState.SetIfNot(GS_MUSHROOMS_PUT);
            
            ValidateLayers();
		});	

		AddApplyToolTask("32_rose_petals", m_zoneUsePetals, delegate(Task task)
		{
			m_zoneUsePetals.Hide();
			m_Petas7.Show();
			if(false == task.complete){
				AudioSystem.PlaySound("33/33_put_ingridient_2");
			}
            m_Petas7.Rewind(false);
            m_Petas7.Stop();

            GameState.SetIfNot(GS_PETALS_PUT);
            
            ValidateLayers();
		});

		AddApplyToolTask("33_ponder", m_zoneUsePonder, delegate(Task task)
		{
			m_zoneUsePonder.Hide();
			m_layerPonder.Show();
			if(false == task.complete){
				AudioSystem.PlaySound("33/33_put_ingridient_3");
			}

            GameState.SetIfNot(GS_PONDER_PUT);
            
            ValidateLayers();
		});

		AddTriggerTask(m_zoneActionLeafs, delegate(Task task)
		{
            GameState.SetIfNot(GS_LEAF_ACT);
			m_zoneActionLeafs.Hide();
			m_countIngridients--;
			m_foliage6.z = m_countIngridients;
			// On a first run the tipping animation plays with sound. If the task is already
			// complete, the sequence is rewound instead, with no sound.
			if(false == task.complete){
				m_foliage6.Play();
				AudioSystem.PlaySound("33/33_put_ingridient_1");
			}
			else{
				m_foliage6.Rewind();
			}
            ValidateLayers();
        });

		AddTriggerTask(m_zoneActionMushrooms, delegate(Task task)
		{
            GameState.SetIfNot(GS_MUSHROOMS_ACT);
			m_zoneActionMushrooms.Hide();
			m_countIngridients--;
			m_mushrooms5.z = m_countIngridients;
			if(false == task.complete){
				m_mushrooms5.Play();
				AudioSystem.PlaySound("33/33_put_ingridient_2");
			}
			else{
				m_mushrooms5.Rewind();
			}
            ValidateLayers();
        });
		
		AddTriggerTask(m_zoneActionPetals, delegate(Task task)
		{
            GameState.SetIfNot(GS_PETALS_ACT);
			m_zoneActionPetals.Hide();
			m_countIngridients--;
			m_Petas7.z = m_countIngridients;
			if(false == task.complete){
				m_Petas7.Play();
				AudioSystem.PlaySound("33/33_put_ingridient_2");
			}
			else{
				m_Petas7.Rewind();
			}
			Debug.Log("petals_action_fin");
            ValidateLayers();
        });

		AddTriggerTask(m_zonePonder, delegate(Task task)
		{
			GameState.SetIfNot(GS_INGRIDIENTS_IN_MORTAIR);
			m_layerPonder.Hide();

			// The mushroom mortar sequence serves as the grinding animation. One second in, the
			// three ingredient sequences fade out. The powder find zone opens only when grinding
			// finishes.
			if(false == task.complete){
                m_StupkaMushrooms4.ShowAndPlay();
				AudioSystem.PlaySound("33/33_davim");
				AddTimer(1f, delegate(Timer timer)
				{
					m_Petas7.FadeOutAndHide();
					m_foliage6.FadeOutAndHide();
					m_mushrooms5.FadeOutAndHide();
				});
				m_StupkaMushrooms4.onFinish += delegate(CompositionSequence fin)
				{
					m_zoneFindMortair.Show();
				};
			}else{
                // The task is already complete, so show the mortar in its rewound state and remove
                // the ingredients at once.
                m_StupkaMushrooms4.Show();
				m_StupkaMushrooms4.Rewind();
				m_Petas7.StopAndHide();
				m_mushrooms5.StopAndHide();
				m_foliage6.StopAndHide();
				m_zoneFindMortair.Show();
			}
        });

		// Collecting the powder swaps the mortar layers for the corolla sprite and ends the zoom.
		AddFindToolTask("33_mortar_powder", m_zoneFindMortair, delegate(Task task)
		{
			m_StupkaMushrooms4.Hide();
			m_layerMortair.Hide();
			m_mortar8.Hide();
			m_corolla3.Show();
			Disable();
		});
	}

	/// <summary>
	/// Runs each frame. While the held tool matches one of the four ingredients, that ingredient's
	/// apply zone is moved to z -150; otherwise it goes back to -10. So only the zone for the held
	/// ingredient is brought forward.
	/// </summary>
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		if(InventoryPanel.instance.activeTool!=null && InventoryPanel.instance.activeTool.name == "33_green_leaves"){
	        m_zoneUseLeafs.z = -150f;
		}
		else{
			m_zoneUseLeafs.z = -10f;   
		}
		if(InventoryPanel.instance.activeTool!=null && InventoryPanel.instance.activeTool.name == "33_mushrooms"){
	        m_zoneUseMushrooms.z = -150f;
		}
		else{
			m_zoneUseMushrooms.z = -10f;   
		}
		if(InventoryPanel.instance.activeTool!=null && InventoryPanel.instance.activeTool.name == "32_rose_petals"){
	        m_zoneUsePetals.z = -150f;
		}
		else{
			m_zoneUsePetals.z = -10f;   
		}
		if(InventoryPanel.instance.activeTool!=null && InventoryPanel.instance.activeTool.name == "33_ponder"){
		    m_zoneUsePonder.z = -150f;
		}
		else{
			m_zoneUsePonder.z = -10f;   
		}
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}
	
	public override void ValidateLayers()
	{
		base.ValidateLayers();
		// Stage two opens only when all four ingredients are put. Zones already acted on stay
		// hidden, so repeated calls do not reopen them.
		if(GameState.Has(GS_LEAF_PUT) && GameState.Has(GS_MUSHROOMS_PUT) && GameState.Has(GS_PETALS_PUT) && GameState.Has(GS_PONDER_PUT))
			{
				Debug.Log("start put things");
				if(false == GameState.Has(GS_LEAF_ACT))
                    m_zoneActionLeafs.Show();
				if(false == GameState.Has(GS_MUSHROOMS_ACT))
					m_zoneActionMushrooms.Show();
				if(false == GameState.Has(GS_PETALS_ACT))
					m_zoneActionPetals.Show();
		}
		// Stage three: all three ingredients are tipped in, so the pestle zone appears.
		if(GameState.Has(GS_LEAF_ACT) && GameState.Has(GS_MUSHROOMS_ACT) && GameState.Has(GS_PETALS_ACT))
		{
			m_zonePonder.Show();
		}
	}
}

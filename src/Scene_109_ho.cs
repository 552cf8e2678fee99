/*
 * Runs a hidden object game. Clicking an item from one list marks it and greys its text, and
 * clicking any item from the other list undoes every mark. The twelfth correct mark calls
 * OnComplete, which saves the solved state, plays a reveal animation and then shows a pickup zone.
 * Taking the pickup gives a tool and loads the elevator scene. OnSkip reveals the same way, and a
 * scene opened after solving goes straight to the revealed view through OnComplete's second
 * branch.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_109_ho : MinigameScene
{
	#region Fields
    [SerializeField]
    private ActiveZone m_zoneFindKirka;
    [SerializeField]
    private List<LocalizedText> m_texts;
  	[SerializeField]
    private List<Sprite> m_itemsTrue;
    [SerializeField]
    private List<Sprite> m_itemsFalse;
    [SerializeField]
    private Sprite m_back2;
    [SerializeField]
    private GameContainer m_layerKirka;
    [SerializeField]
    private CompositionSequence m_anim_kriwka1;

    private Task m_aplyyIron;
   
    /// <summary>
    /// Correct items marked since the last reset, kept so that a wrong pick can restore them.
    /// </summary>
    private List<Sprite> m_checkItem = new List<Sprite>();
    /// <summary>
    /// Count of correct marks since the last reset; reaching 12 completes the game.
    /// </summary>
    private int curentIndex;

    #endregion
    #region Unity lifecycle
    public override void Awake()
	{
		base.Awake();
		HiddenObjectPanel.SetDescriptionGrid(4, 7);
		m_anim_kriwka1.StopAndHide();
        m_back2.Hide();
        m_zoneFindKirka.Hide();
        m_layerKirka.Hide();
		m_returnLocationID = "109_elevator";
	}

	public override void Start()
	{
		base.Start();
        Debug.Log(this.name);

        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.HideGadgets();
        }
        #region ZoneFindKirka

        AddTriggerTask(m_zoneFindKirka, delegate(Task task)
		{
            m_zoneFindKirka.Hide();
            m_layerKirka.Hide();
            // A tool already held is reused instead of being added a second time.
            Tool tool = Tools.Have("109_mine_pick") ? Tools.Get("109_mine_pick") : Tools.Add("109_mine_pick");
            ToolFoundScreen.Show(tool, delegate(ToolFoundScreen finish)
				{
                    InventoryPanel.Reload(true);
					// The level loads only after the found-tool screen closes and the inventory
					// reloads.
					App.LoadLevel("109_elevator");
                });
        }, Cursor.Type.HandAnimated);
        #endregion
        #region CheckItem1

        foreach (Sprite sprite in m_itemsTrue)
        {
            Sprite temp = sprite;
            temp.GetComponent<mg_109_item>().HideLight();
            temp.onMouseClick += delegate(MouseResponder click)
            {
                AudioSystem.PlaySound("03/03_item_turn");
                m_checkItem.Add(temp);
                // The text at the item's index in m_itemsTrue is greyed, so m_texts must list the
                // texts in the same order as m_itemsTrue.
                m_texts[m_itemsTrue.IndexOf(temp)].GetComponent<TextMesh>().renderer.material.color = Color.gray;
                curentIndex++;
                // ignoreMouse and Hide stop a marked item from being clicked again, so each item
                // adds one to curentIndex at most once per round.
                temp.ignoreMouse = true;
                temp.GetComponent<mg_109_item>().ShowLight();
                temp.Hide();
                if (curentIndex == 12)
                {
                    OnComplete();
                }
            };
        }
        #endregion
        #region CheckItem2
        foreach (Sprite sprite in m_itemsFalse)
        {
            Sprite temp = sprite;

            temp.onMouseClick += delegate(MouseResponder cklick)
            {
                // A wrong pick with nothing marked does nothing. Otherwise every marked item
                // becomes visible and clickable again with its light off, all texts turn white and
                // the count restarts at 0.
                if (m_checkItem.Count>0)
                {
                    AudioSystem.PlaySound("03/03_item_turn");
                    foreach (Sprite checkedItem in m_checkItem)
                    {
                        checkedItem.GetComponent<mg_109_item>().HideLight();
                        checkedItem.Show();
                        checkedItem.ignoreMouse = false;
                    }
                    for (int i = 0; i < m_texts.Count; i++)
                    {
                        m_texts[i].GetComponent<TextMesh>().renderer.material.color = Color.white;
                    }
                    curentIndex = 0;
                    m_checkItem.Clear();
                }
            };
        }
        #endregion
        // When already solved, OnComplete restores the revealed view without replaying the
        // animation.
        if (GameState.Has("109_ho_part_solved"))
        {
            OnComplete();
        }

		ValidateLayers();
	}

	public override void OnComplete()
	{
        // The first completion saves the state and plays the reveal, showing the pickup zone only
        // when the animation finishes. On later visits the sequence is shown rewound and the zone
        // appears at once.
        if (!GameState.Has("109_ho_part_solved"))
        {
            GenericPanel<MinigamePanel>.Hide();
            GenericPanel<InventoryPanel>.Show();
            if (IngamePanel.instance != null)
            {
                IngamePanel.instance.ShowGadgets();
            }
            GameState.SetIfNot("109_ho_part_solved");
            m_back2.Show();
            m_anim_kriwka1.ShowAndPlay();
            AudioSystem.PlaySound("109/109_stone_move");
            m_layerKirka.Show();
            m_anim_kriwka1.onFinish = delegate(CompositionSequence fin)
            {
                m_zoneFindKirka.Show();
            };
		}
        else
        {
            GenericPanel<MinigamePanel>.Hide();
            GenericPanel<InventoryPanel>.Show();
            if (IngamePanel.instance != null)
            {
                IngamePanel.instance.ShowGadgets();
            }
            m_back2.Show();
            m_anim_kriwka1.Show();
            m_anim_kriwka1.Rewind(true);
            m_zoneFindKirka.Show();
            m_layerKirka.Show();
        }
	}

	public override void OnSkip()
	{
		// Unlike OnComplete, skipping clears this flag and greys every text; the reveal then
		// follows the same two branches.
		m_needReturnToParentLocationOnComplete = false;
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.ShowGadgets();
        }

        foreach (LocalizedText text in m_texts)
        {
            text.GetComponent<TextMesh>().renderer.material.color = Color.grey;
        }
		if (!GameState.Has("109_ho_part_solved"))
		{
            if (IngamePanel.instance != null)
            {
                IngamePanel.instance.ShowGadgets();
            }
            GameState.SetIfNot("109_ho_part_solved");
			m_back2.Show();
			m_anim_kriwka1.ShowAndPlay();
			AudioSystem.PlaySound("109/109_stone_move");
			m_layerKirka.Show();
			m_anim_kriwka1.onFinish = delegate(CompositionSequence fin)
			{
				m_zoneFindKirka.Show();
			};
		}
		else
		{
			GenericPanel<MinigamePanel>.Hide();
			GenericPanel<InventoryPanel>.Show();
            if (IngamePanel.instance != null)
            {
                IngamePanel.instance.ShowGadgets();
            }
            m_back2.Show();
			m_anim_kriwka1.Show();
			m_anim_kriwka1.Rewind(true);
            m_zoneFindKirka.Show();
            m_layerKirka.Show();
        }
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		// Keeps the texts grey on visits after solving.
		if (GameState.Has("109_ho_part_solved"))
        {
            foreach (LocalizedText text in m_texts)
            {
                text.GetComponent<TextMesh>().renderer.material.color = Color.gray;
            }
        }
	}

	/// <summary>
	/// Empty override, so this scene adds no reaction when a wrong tool is used.
	/// </summary>
	public override void OnWrongTool(ApplyToolTask task)
	{
	}

	#endregion
}

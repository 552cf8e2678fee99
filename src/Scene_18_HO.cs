/*
 * Runs a hidden-object minigame that stays locked until sandpaper is applied, then counts clicks
 * on correct sprites until ten have been collected. The sandpaper apply-tool task unlocks play.
 * The first time, it plays the sandpaper animation and swaps panels when the animation ends. On a
 * later load, when the task is already complete, it goes straight to the playable state. Clicking
 * a correct item greys its text and records it, and clicking a wrong item undoes all progress.
 * OnComplete, OnSkip and ValidateLayers share the "18_ho_part_solved" flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_18_HO : MinigameScene
{
	[SerializeField]CompositionSequence m_animSandpaper;

	[SerializeField]ActiveZone m_zoneApplySandpaper;

    /// <summary>
    /// Parallel to m_itemsTrue: the text at index i belongs to the sprite at index i, so this list
    /// needs at least as many entries.
    /// </summary>
    [SerializeField]
    List<LocalizedText> m_texts;

    [SerializeField]
    List<Sprite> m_itemsTrue;

    [SerializeField]
    List<Sprite> m_itemsFalse;

    [SerializeField]
    Sprite m_layerPaper;

    Task m_aplyyIron;
    /// <summary>
    /// Number of distinct correct items clicked since the last reset; reaching 10 completes the
    /// scene.
    /// </summary>
    int curentIndex;

    /// <summary>
    /// Correct sprites clicked so far, kept so a wrong click can restore their shader and
    /// clickability.
    /// </summary>
    List<Sprite> m_checkItem = new List<Sprite>();


    public override void Awake()
    {
        base.Awake();

        m_animSandpaper.Stop();
        HiddenObjectPanel.SetDescriptionGrid(4, 7);
        m_returnLocationID = "18_entrance_tower";
    }

    public override void Start()
    {
        base.Start();

        Debug.Log(name);
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();
        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.ShowGadgets();
        }

        // Set back to true only by the sandpaper task callback below.
        readyToPlay = false;

        ShowTipOnClick(m_zoneApplySandpaper, "18_need_sandpaper");
        // Clears the hint flag that the entrance tower registers for its smithy door zone.
        GameState.Set("mq_18_need_apply_sandpaper", false);

        AddApplyToolTask("20_sandpaper", m_zoneApplySandpaper, delegate(Task task)
        {
            // First-time apply: the scene becomes playable only after the animation's onFinish
            // runs, not as soon as the tool is used.
            if (!task.complete)
            {
                m_zoneApplySandpaper.Hide();
                Debug.Log("sandpaper task !!");

                m_animSandpaper.Play();
                AudioSystem.PlaySound("18/18_cleaner_door", false);
                // The handler is added after Play, and it fades the animation before showing the
                // minigame panel and enabling play.
                m_animSandpaper.onFinish += delegate(CompositionSequence finish)
                {
                    m_animSandpaper.Stop();
                    m_animSandpaper.FadeOut(0.5f);



                    GenericPanel<MinigamePanel>.Show();
                    GenericPanel<InventoryPanel>.Hide();
                    if (IngamePanel.instance != null)
                    {
                        IngamePanel.instance.HideGadgets();
                    }

                    readyToPlay = true;
                };
            }
            else
            {
                // Task already done on an earlier visit: skip the animation and restore the
                // playable state directly.
                Debug.Log("sandpaper task");

				m_animSandpaper.StopAndHide();
				m_zoneApplySandpaper.Hide();
                GenericPanel<MinigamePanel>.Show();
                GenericPanel<InventoryPanel>.Hide();
                if (IngamePanel.instance != null)
                {
                    IngamePanel.instance.HideGadgets();
                }

                readyToPlay = true;
            }
        }, false);

        foreach (var item in m_itemsTrue)
        {
			// Copies the loop variable so each click handler captures its own sprite.
			Sprite temp = item;
            temp.onMouseClick += delegate(MouseResponder click)
            {
                AudioSystem.PlaySound("03/03_item_turn", false);
                m_checkItem.Add(temp);
                // IndexOf maps the clicked sprite to its label, e.g. the third sprite in
                // m_itemsTrue greys m_texts[2].
                m_texts[m_itemsTrue.IndexOf(temp)].GetComponent<TextMesh>().renderer.material.color = Color.gray;
                curentIndex++;

                // Disabling the mouse stops the same item from being counted twice, so the counter
                // tracks distinct items.
                temp.ignoreMouse = true;
                temp.shader = Shader.Find("vexillum/Sprites/Additive");

                if (curentIndex == 10)
                {
                    OnComplete();
                }
            };
        }

        foreach (var item in m_itemsFalse)
        {
			Sprite temp = item;

            temp.onMouseClick += delegate(MouseResponder cklick)
            {
                // A wrong click with nothing checked does nothing, not even play a sound.
                if (m_checkItem.Count > 0)
                {
                    AudioSystem.PlaySound("03/03_item_turn", false);
                    foreach (var item2 in m_checkItem)
                    {
						Sprite temp_item2 = item2;
                        temp_item2.shader = Shader.Find("vexillum/Sprites/Normal");
                        temp_item2.ignoreMouse = false;
                    }

                    for (int i = 0; i < m_texts.Count; i++)
                    {
                        m_texts[i].GetComponent<TextMesh>().renderer.material.color = Color.white;
                    }                    
                    // Full reset: every checked item becomes clickable again and all labels return
                    // to white.
                    curentIndex = 0;
                    m_checkItem.Clear();
                }
            };
        }

        // A scene already solved is closed at once through OnComplete.
        if (GameState.Has("18_ho_part_solved"))
        {
            OnComplete();
        }

        ValidateLayers();
    }

    /// <summary>
    /// Both branches restore the inventory panel and gadgets and load the entrance tower; only the
    /// first sets the solved flag before loading.
    /// </summary>
    public override void OnComplete()
    {
        if (!GameState.Has("18_ho_part_solved"))
        {
            GenericPanel<MinigamePanel>.Hide();
            GenericPanel<InventoryPanel>.Show();
            if (IngamePanel.instance != null)
            {
                IngamePanel.instance.ShowGadgets();
            }
            GameState.SetIfNot("18_ho_part_solved");
            App.LoadLevel("18_entrance_tower");
        }
        else
        {
            App.LoadLevel("18_entrance_tower");
            GenericPanel<MinigamePanel>.Hide();
            GenericPanel<InventoryPanel>.Show();
            if (IngamePanel.instance != null)
            {
                IngamePanel.instance.ShowGadgets();
            }
        }
    }

    /// <summary>
    /// The return flag is cleared before base.OnSkip runs; afterwards every label is greyed and the
    /// solved flag is set without loading a level here.
    /// </summary>
    public override void OnSkip()
    {
        m_needReturnToParentLocationOnComplete = false;
        base.OnSkip();
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();
        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.ShowGadgets();
        }
        foreach (var item in m_texts)
        {
            item.GetComponent<TextMesh>().renderer.material.color = Color.grey;
        }
        GameState.SetIfNot("18_ho_part_solved");
    }

    /// <summary>
    /// On a solved scene every label is shown grey, matching the skipped or finished look.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if (GameState.Has("18_ho_part_solved"))
        {
            foreach (var item in m_texts)
            {
                item.GetComponent<TextMesh>().renderer.material.color = Color.gray;
            }
        }

    }

    /// <summary>
    /// Empty override: the base reaction to a wrong tool is not run.
    /// </summary>
    public override void OnWrongTool(ApplyToolTask task)
    {
        
    }
}

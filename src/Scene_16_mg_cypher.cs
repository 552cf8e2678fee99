/*
 * Runs a drag puzzle in which two decoder cards, revealed by applying the decoder tool, must be
 * dropped near fixed target points. Dragging uses TrackMouse: ChekPos moves the card as the
 * pointer moves, and IsWin tests the drop. A card that counts as placed is moved onto its target
 * over 0.5 seconds, its number animation plays, and a flag keyed by the layer's name is set. When
 * both flags are set, the paper code tool is granted and the phone level loads; ValidateLayer
 * rebuilds this outcome from the flags in Start.
 */
using UnityEngine;
using Actions;

public class Scene_16_mg_cypher : MinigameScene
{
    public const string GS_MG_CYPHER_COMPLITE = "16_mg_cypher_complite";
    public const string GS_MG_CYPHER_STARTED = "16_mg_cypher_started";

    Vector3 WI_POS_1 = new Vector3(1452, 299, -100);
    Vector3 WI_POS_2 = new Vector3(738, 552, -100);

    [SerializeField]
    ActiveZone m_zoneClickToComplite;
    [SerializeField]
    Sprite m_layerD_1;
    [SerializeField]
    Sprite m_layerD_2;
    [SerializeField]
    Sprite m_paper13;


    [SerializeField]
    Sprite m_animNumber_1;
    [SerializeField]
    Sprite m_animNumber_2;



    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "16_phone";
        m_layerD_1.Hide();
        m_layerD_2.Hide();
    }


    // Use this for initialization
    public override void Start()
    {


        base.Start();
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();
        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.ShowGadgets();
        }
        
        // readyToPlay stays false and the cards stay hidden until the decoder is applied. The
        // apply callback then swaps the panels and sets readyToPlay to true.
        readyToPlay = false;
        m_animNumber_2.Hide();
        m_animNumber_1.Hide();
        m_animNumber_1.StopAnimation();
        m_animNumber_2.StopAnimation();
        m_layerD_1.cursor = Cursor.Type.HandAnimated;
        m_layerD_2.cursor = Cursor.Type.HandAnimated;
        ShowTipOnClick(m_zoneClickToComplite, "16_mg_need_decoders");

        AddApplyToolTask("16_decoder", m_zoneClickToComplite, task =>
        {
            // Only the sound depends on task.complete. The rest of the callback runs on both
            // paths, so a completed task reopens the puzzle in the same state.
            if (!task.complete)
            {
                AudioSystem.PlaySound("16/16_mg_apply_card");
            }

            GameState.SetIfNot(GS_MG_CYPHER_STARTED);

            m_zoneClickToComplite.Hide();
            m_layerD_1.Show();
            m_layerD_2.Show();
            GenericPanel<MinigamePanel>.Show();
            GenericPanel<InventoryPanel>.Hide();
            if (IngamePanel.instance != null)
            {
                IngamePanel.instance.HideGadgets();
            }
            readyToPlay = true;
        }, false);

        m_layerD_1.onMouseDown += doun =>
        {
            AudioSystem.PlaySound("16/16_mg_pick_card");
            TrackMouse(
                p1 =>
                {
                    ChekPos(p1, m_layerD_1);

                }, p2 =>
                {
                    AudioSystem.PlaySound("16/16_mg_put_card");
                    IsWin(m_layerD_1, WI_POS_1, m_animNumber_1);
                }
                );
        };

        m_layerD_2.onMouseDown += doun =>
        {
            AudioSystem.PlaySound("16/16_mg_pick_card");
            TrackMouse(
                p1 =>
                {
                    ChekPos(p1, m_layerD_2);
                },
                p2 =>
                {
                    AudioSystem.PlaySound("16/16_mg_put_card");
                    IsWin(m_layerD_2, WI_POS_2, m_animNumber_2);
                }
                );
        };


        ValidateLayer();
    }

    /// <summary>
    /// The card follows the pointer only inside the box 400 &lt; x &lt; 1550, 200 &lt; y &lt; 650.
    /// Example: a pointer at (1000, 400) moves the card there, while at (1600, 400) no branch
    /// matches and the card keeps its last position, which is the position IsWin later measures.
    /// </summary>
    void ChekPos(Vector2 p1, Sprite element)
    {
        if (p1.x > 400 && p1.x < 1550 && p1.y < 650 && p1.y > 200)
        {
            element.pos = p1;
        }
        else
        if (p1.x < 500 && p1.x > 1460 && p1.y < 597 && p1.y > 294)
        {
            element.transform.position = new Vector3(element.pos.x, p1.y, -100);
        }
        else
        if (p1.y > 597 && p1.y < 294 && p1.x >= 500 && p1.x < 1460)
        {
            element.transform.position = new Vector3(p1.x, element.pos.y, -100);
        }
    }

    void IsWin(Sprite element, Vector3 winpos, Sprite anim, bool isSkip = false)
    {
        // Example: a card left at (1480, 310) is about 30 units from WI_POS_1 (1452, 299), which
        // is under 50, so it snaps. The z of -100 plays no part, because Vector2.Distance compares
        // x and y only.
        if (Vector2.Distance(element.pos, winpos) < 50 || isSkip)
        {
            // Clearing onMouseDown stops further dragging and marks the card as placed; OnSkip
            // tests for this.
            element.onMouseDown = null;
            element.RunAction(Sequence.Create(LocalMoveTo.Create(0.5F, winpos), CallFunc.Create(() =>
            {
                GameState.Set(element.name + "_in_finish");
                anim.Show();
                anim.PlayAnimation(ChangeType.StartToEnd);
                AudioSystem.PlaySound("16/16_mg_pencil");
              
                // This check runs inside the move's callback, after this card's flag is set, so
                // the card that finishes second starts the two-second timer.
                if (GameState.Has(m_layerD_1.name + "_in_finish") && GameState.Has(m_layerD_2.name + "_in_finish"))
                {
                    Debug.Log("!!!!WIN");
                    AddTimer(2, timer =>
                    {
                        m_animNumber_1.Hide();
                        m_animNumber_2.Hide();
                        m_paper13.Hide();
                        // GS_MG_CYPHER_COMPLITE is set only on the branch that grants the paper;
                        // if the paper is already in the inventory, the phone level loads without
                        // setting it.
                        if (!Tools.Have("16_paper_cod"))
                        {
                            ToolFoundScreen.Show(Tools.Add("16_paper_cod"), finish =>
                            {
                                InventoryPanel.Reload(true);
                                GameState.SetIfNot(GS_MG_CYPHER_COMPLITE);
                                App.LoadLevel("16_phone");
                            });
                        }
                        else
                        {
                            App.LoadLevel("16_phone");
                        }
                    });
                }
            })));
        }
    }

    /// <summary>
    /// Skip places each card not yet placed, and the last one placed triggers the win.
    /// </summary>
    public override void OnSkip()
    {
        if (m_layerD_1.onMouseDown != null)
        {
            IsWin(m_layerD_1, WI_POS_1, m_animNumber_1, true);
        }
        if (m_layerD_2.onMouseDown != null)
        {
            IsWin(m_layerD_2, WI_POS_2, m_animNumber_2, true);
        }
    }


    /// <summary>
    /// Restores the puzzle from the per-card flags, whose keys are built from the layer object
    /// names, so renaming a layer changes which stored key is read. A placed card is put on its
    /// target, locked, and shown at a fixed animation frame instead of replaying the animation.
    /// </summary>
    void ValidateLayer()
    {
        if (GameState.Has(m_layerD_1.name + "_in_finish"))
        {
            m_layerD_1.pos = WI_POS_1;
            m_layerD_1.onMouseDown = null;
            m_animNumber_1.Show();
            m_animNumber_1.frame = 105;
        }

        if (GameState.Has(m_layerD_2.name + "_in_finish"))
        {
            m_layerD_2.pos = WI_POS_2;
            m_layerD_2.onMouseDown = null;
            m_animNumber_2.Show();
            m_animNumber_2.frame = 89;
        }

        if (GameState.Has(m_layerD_1.name + "_in_finish") && GameState.Has(m_layerD_2.name + "_in_finish"))
        {
            Debug.Log("!!!!WIN");
            m_animNumber_1.Hide();
            m_animNumber_2.Hide();
            m_paper13.Hide();
            // When both flags are already stored at Start, the paper is granted and the phone
            // level loads 0.3 seconds after the found screen closes, without any dragging.
            ToolFoundScreen.Show(Tools.Add("16_paper_cod"), finish =>
            {
                InventoryPanel.Reload(true);
                GameState.SetIfNot(GS_MG_CYPHER_COMPLITE);
                AddTimer(0.3F, t =>
                {
                    App.LoadLevel("16_phone");
                });

            });
        }
    }
}

using UnityEngine;

/// <summary>
/// Robot-building zoom. The glass cutter must be found, then the crystal applied. After that the
/// parts are dragged into place in three groups.
/// </summary>
public class Scene_29_zoom_bronelom : MinigameScene
{
    public const string GS_STEKLORES_FIND = "29_zoom_bronelom_steclores_find";
    public const string GS_CRYSTALL_INSTALLED = "29_zoom_bronelom_crystall_installed";
    public const string GS_BRONELOM_REPAIRED = "29_zoom_bronelom_repaired";

    [SerializeField] private ActiveZone m_zoneFindSteklores;
    [SerializeField] private ActiveZone m_zoneUseCristall;
    [SerializeField] private ActiveZone m_zonePortalBack;

    [SerializeField] private Sprite m_layerHead;
    [SerializeField] private Sprite m_layerSteklores;
    [SerializeField] private GameContainer m_layerCristall;

    /// <summary>
    /// The three part groups are dragged in order. Each group's items need an mg_05_item component
    /// that holds the start and end positions.
    /// </summary>
    [SerializeField] private Sprite[] m_items_1;
    [SerializeField] private Sprite[] m_items_2;
    [SerializeField] private Sprite[] m_items_3;

    [SerializeField] private GameObject m_parent;

    [SerializeField] private GameContainer m_Container_1;
    [SerializeField] private GameContainer m_Container_2;
    [SerializeField] private GameContainer m_Container_3;

    private int m_count_1;
    private int m_count_2;
    private int m_count_3;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "29_main_desk";
        Debug.Log("startLoc29_zoom_bronelom");

        m_layerCristall.Hide();
        m_zoneUseCristall.Hide();
    }

    public override void Start()
    {
        base.Start();
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();
        // Dragging stays off until the crystal is applied.
        readyToPlay = false;

        AddFindToolTask("29_glass_cutter", m_layerSteklores.gameObject, m_zoneFindSteklores, (Task task) =>
        {

            GameState.SetIfNot(GS_STEKLORES_FIND);
            m_zoneUseCristall.Show();
            ValidateLayers();
        });

        ShowTipOnClick(m_zoneUseCristall, "29_zoom_bronelom_tip");
        // A task that is already complete skips only the insert sound. The flags, panels and drag
        // handlers are set up either way.
        AddApplyToolTask("30_crystal", m_zoneUseCristall, (Task task) =>
        {

            m_zoneUseCristall.Hide();
            if (!task.complete)
            {
                AudioSystem.PlaySound("29/insert_crystall");
            }
            GameState.SetIfNot(GS_CRYSTALL_INSTALLED);
            GenericPanel<MinigamePanel>.Show();
            m_layerCristall.Show();

            GenericPanel<InventoryPanel>.Hide();
            readyToPlay = true;
            // Group 1 moves all three containers when it finishes, and group 2 moves containers 2
            // and 3. Group 3 has no containers, so finishing it ends the minigame.
            InitEvents(m_items_1, m_count_1, m_Container_1, m_Container_2, m_Container_3);
            InitEvents(m_items_2, m_count_2, m_Container_2, m_Container_3);
            InitEvents(m_items_3, m_count_3);

        }, false);

        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

    }

    /// <summary>
    /// count is this call's own copy, captured by the handlers. When it reaches items.Length, the
    /// given containers slide down by their own sprite height. With no containers, the robot counts
    /// as repaired.
    /// </summary>
    public void InitEvents(Sprite[] items, int count, GameContainer container1 = null, GameContainer container2 = null, GameContainer container3 = null)
    {
        for (int i = 0; i < items.Length; i++)
        {

            Sprite item = items[i];
            var mgItem = item.GetComponent<mg_05_item>();
            bool placed = false;

            item.onMouseDown = (clik) =>
            {
                if (placed) return;

                Debug.Log("item " + item.name);

                if (item.name == "cap_1")
                {
                    AudioSystem.PlaySound("29/29_loc_robot_Hat_take");
                }
                if(item.name== "layer_leg_1" || item.name == "layer_hend_1" || item.name == "layer_leg_2" || item.name == "layer_hend_2")
                {
                   AudioSystem.PlaySound("29/29_loc_robot_konechnost_take");
                }
                 if (item.name == "cyur_2" || item.name == "cut_1")
                {
                   AudioSystem.PlaySound("29/29_loc_robot_plecho_take");
                }

                var oldParent = item.transform.parent;
                // While dragging, the item is moved under m_parent. A failed drop puts it back
                // under its old parent.
                item.transform.parent = m_parent.transform;

                App.DragItem(item, (v1) =>
                {
                    // A drop within 125 units of the target snaps into place over 0.2 s. For
                    // example, 100 units away snaps, and 130 units returns to the start.
                    if (Vector2.Distance(item.pos, mgItem.EndPos) < 125f)
                    {
                        item.RunAction(Actions.LocalMoveTo.Create(0.2f, mgItem.EndPos));

                        if (item.name == "cap_1")
                        {
                            AudioSystem.PlaySound("29/29_loc_robot_Hat_install");
                        }
                        if (item.name == "layer_leg_1" || item.name == "layer_hend_1" || item.name == "layer_leg_2" || item.name == "layer_hend_2")
                        {
                            AudioSystem.PlaySound("29/29_loc_robot_konechnost_install");
                        }

                        if (item.name == "cyur_2" || item.name == "cut_1")
                        {
                            AudioSystem.PlaySound( "29/29_loc_robot_plecho_install");
                        }

                        if (placed) return true;
                        placed = true;
                        count++;
                        Debug.Log(count);
                        if (count == items.Length)
                        {
                            Debug.Log("NUUUUUUUUUUUUU");
                            if (container1 != null)
                            {
                                AudioSystem.PlaySound("29/29_loc_konveer");
                                // The target keeps x and z and lowers y by the sprite height. A
                                // container at y 400 with height 150 slides to y 250 over 0.5 s.
                                container1.RunAction(Actions.LocalMoveTo.Create(0.5f, new Vector3(container1.transform.position.x,
                                   container1.transform.position.y - container1.GetComponent<Sprite>().height,
                                   container1.transform.position.z)));
                            }
                            if (container2 != null)
                            {
                                AudioSystem.PlaySound( "29/29_loc_konveer");
                                container2.RunAction(Actions.LocalMoveTo.Create(0.5f, new Vector3(container2.transform.position.x,
                                   container2.transform.position.y - container2.GetComponent<Sprite>().height,
                                   container2.transform.position.z)));
                            }
                            if (container3 != null)
                            {
                                container3.RunAction(Actions.LocalMoveTo.Create(0.5f, new Vector3(container3.transform.position.x,
                                   container3.transform.position.y - container3.GetComponent<Sprite>().height,
                                   container3.transform.position.z)));
                            }

                            if (container1 == null && container2 == null && container3 == null)
                            {
                                // The 0.2 s delay lets the last part finish its 0.2 s snap before
                                // the flag is set and the room reloads.
                                AddTimer(0.2f, (timer) =>
                                {
                                    GameState.Set(GS_BRONELOM_REPAIRED);
                                    App.LoadLevel("29_main_desk");
                                    Debug.Log("Winnn");
                                });
                            }
                        }
                    }

                    else
                    {
                        item.transform.parent = oldParent;
                        item.RunAction(Actions.LocalMoveTo.Create(0.2f, mgItem.StartPos));
                    }

                    return true;
                }, (v2) =>
                {
                    return;
                }
                );
            };
        }
    }

    /// <summary>
    /// Skipping snaps every part of all three groups to its end position, then sets the repaired
    /// flag after the same 0.2 s delay. The containers are not moved.
    /// </summary>
    public override void OnSkip()
    {
        for (int i = 0; i < m_items_1.Length; i++)
        {

            Sprite item = m_items_1[i];
            var mgItem = item.GetComponent<mg_05_item>();
            item.RunAction(Actions.LocalMoveTo.Create(0.2f, mgItem.EndPos));
        }

        for (int i = 0; i < m_items_2.Length; i++)
        {

            Sprite item = m_items_2[i];
            var mgItem = item.GetComponent<mg_05_item>();

            item.RunAction(Actions.LocalMoveTo.Create(0.2f, mgItem.EndPos));

        }

        for (int i = 0; i < m_items_3.Length; i++)
        {

            Sprite item = m_items_3[i];
            var mgItem = item.GetComponent<mg_05_item>();
            item.RunAction(Actions.LocalMoveTo.Create(0.2f, mgItem.EndPos));

        }

        AddTimer(0.2f, (timer) =>
        {
            GameState.Set(GS_BRONELOM_REPAIRED);
            App.LoadLevel("29_main_desk");
            Debug.Log("Winnn");
        });
    }
}

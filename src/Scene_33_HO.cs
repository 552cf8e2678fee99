/*
 * Runs a hidden-object puzzle in which each inventory item, used on its zone, plays a step and
 * reveals the sprite or zone needed for the next one. The order is idols, then watering can and
 * picture part, then valve, spindle, yarn, broom and powder, and finally the sleeping-powder
 * pickup. Every correct use sets a GameState flag, and ValidateLayers turns those flags back into
 * the finished visual state when the scene is entered again. Awake hides every later-stage sprite
 * and zone. Start restores saved progress first and only then registers the item handlers. The
 * final pickup grants "33_sleeping_powder", marks the hidden-object scene complete and loads
 * "33_house_indoor".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_33_HO : SymbolHOScene
{
        [SerializeField] private ActiveZone m_zoneUseIdols;
        [SerializeField] private ActiveZone m_zoneUseLeyka;
        [SerializeField] private ActiveZone m_zoneUsePicture;
        [SerializeField] private ActiveZone m_zoneUseVentil;
        [SerializeField] private ActiveZone m_zoneUseVereteno;
        [SerializeField] private ActiveZone m_zoneUsePryaga;
        [SerializeField] private ActiveZone m_zoneUseMetla;
        [SerializeField] private ActiveZone m_zoneUsePowder;
        [SerializeField] private ActiveZone m_zoneFindDreampowder;

        [SerializeField] private ActiveZone m_zonePortalBack;

        [SerializeField] private GameContainer m_layerSundukOpen;
        [SerializeField] private Sprite m_layerSundukClose;
        [SerializeField] private Sprite m_sonnoeZelieGorka6;
        /// <summary>
        /// Statuettes shown briefly when the idols are placed; both UseIdols and Awake hide them
        /// again.
        /// </summary>
        [SerializeField] private List<Sprite> m_idol1Installed;

        /// <summary>
        /// In each m_ho* list, index 0 is the in-scene sprite of that item. Awake hides it and an
        /// earlier step reveals it. Each whole list is passed to RegisterItem.
        /// </summary>
        [SerializeField] private List<Sprite> m_hoIdol;
        [SerializeField] private List<Sprite> m_hoLeyka;
        [SerializeField] private List<Sprite> m_hoPicturePart;
        [SerializeField] private List<Sprite> m_hoVentel;
        [SerializeField] private List<Sprite> m_hoVereteno;
        [SerializeField] private List<Sprite> m_hoPryaga;
        [SerializeField] private List<Sprite> m_hoMetla;
        [SerializeField] private List<Sprite> m_hoPowder;
        [SerializeField] private Sprite m_sonnoeZelieMeshok4;
        [SerializeField] private Sprite m_sonnoeZelieRassipannoe10;

        [SerializeField] private CompositionSequence m_Poroshok6;
        [SerializeField] private CompositionSequence m_Kartina1;
        [SerializeField] private CompositionSequence m_ventil3;
        [SerializeField] private CompositionSequence m_ventilIdle4;
        [SerializeField] private CompositionSequence m_Pryalka5;
        [SerializeField] private CompositionSequence m_Venik7;
        [SerializeField] private CompositionSequence m_Poroshok_VEnik2;
        [SerializeField] private CompositionSequence m_Meshocek8;


    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "33_house_indoor";
        CreateLevelLink(m_zonePortalBack, "33_house_indoor", Cursor.Type.MoveDown);

        Debug.Log("startHO33");


        // The placed statuettes are not part of the starting picture; UseIdols shows them only for
        // the one-second chest-opening beat.
        foreach (var item in m_idol1Installed)
        {
            item.Hide();
            
        }

        m_Kartina1.Stop();
        m_Poroshok6.Stop();
        m_ventil3.Stop();
        // These two sequences are hidden as well as stopped, because they only appear later
        // through ShowAndPlay, in UseVentil and UseMetla.
        m_ventilIdle4.StopAndHide();
        m_Pryalka5.Stop();
        m_Venik7.Stop();
        m_Poroshok_VEnik2.StopAndHide();
        m_Meshocek8.Stop();

        m_hoPryaga[0].Hide();
        m_layerSundukOpen.Hide();
        m_hoLeyka[0].Hide();
        m_hoPicturePart[0].Hide();
        m_hoPowder[0].Hide();
        m_hoMetla[0].Hide();
        m_hoVentel[0].Hide();
        // The broom zone starts hidden; the watering-can step reveals it.
        m_zoneUseMetla.Hide();
        // The pickup zone stays hidden until the powder-into-bag animation finishes in UsePowder,
        // or until ValidateLayers sees "33_ho_powder_used".
        m_zoneFindDreampowder.Hide();
        
    }
    public override void Start()
    {
        base.Start();

        // Saved progress is applied before handlers are registered, so zones already hidden by
        // earlier flags stay hidden.
        ValidateLayers();

        ShowTipOnClick(m_zoneUseIdols, "33_ho_need_idols");
        ShowTipOnClick(m_zoneUseLeyka, "33_ho_need_leyka");
        ShowTipOnClick(m_zoneUseMetla, "33_ho_need_metla");
        ShowTipOnClick(m_zoneUsePicture, "33_ho_need_picture");
        ShowTipOnClick(m_zoneUsePowder, "33_ho_need_powder");
        ShowTipOnClick(m_zoneUsePryaga, "33_ho_need_pryaga");
        ShowTipOnClick(m_zoneUseVentil, "33_ho_need_ventil");
        ShowTipOnClick(m_zoneUseVereteno, "33_ho_need_vereteno");

        //Нажатие на поиск 
        AddTriggerTask(m_zoneFindDreampowder, delegate (Task t) {
            // The find zone is hidden in the first steps, so this handler runs at most once per
            // visit. It sets "33_ho_complete", which makes the indoor scene hide its portal to
            // this scene.
            GameState.Set("mq_iz_slingshot_need_to_apply_powder", true);
            m_zoneFindDreampowder.Hide();
            m_sonnoeZelieMeshok4.Hide();
            // Tools.Add is called only when Tools.Have reports no sleeping powder; otherwise the
            // existing tool is fetched and shown.
            Tool newTool = Tools.Have("33_sleeping_powder") ? Tools.Get("33_sleeping_powder") : Tools.Add("33_sleeping_powder");
            GameState.Set("33_ho_complete");
            GameState.Set("mq_36_need_to_fire_ogre", true);

            ToolFoundScreen.Show(newTool, delegate (ToolFoundScreen finish) {
                InventoryPanel.Reload();
                Map.CompleteScene("33_house_indoor");

                // The return to the indoor scene waits 0.2 s after the found screen closes, once
                // the inventory reload and scene completion have already run.
                AddTimer(0.2f, delegate (Timer timer) {
                    App.LoadLevel("33_house_indoor");
                });
            });
        }
        , Cursor.Type.HandAnimated);


        //Добавления для использования инструментов 
        RegisterItem("33_idols", m_hoIdol, m_zoneUseIdols, UseIdols);
        RegisterItem("33_leyka", m_hoLeyka, m_zoneUseLeyka, UseLeyka);
        RegisterItem("33_photo", m_hoPicturePart, m_zoneUsePicture, UsePicture);
        RegisterItem("33_ventil", m_hoVentel, m_zoneUseVentil, UseVentil);
        RegisterItem("33_vereteno", m_hoVereteno, m_zoneUseVereteno, UseVereteno);
        RegisterItem("33_pryaga", m_hoPryaga, m_zoneUsePryaga, UsePryaga);
        RegisterItem("33_metla", m_hoMetla, m_zoneUseMetla, UseMetla);
        RegisterItem("33_powder", m_hoPowder, m_zoneUsePowder, UsePowder);

        readyToPlay = true;
    }


    /// <summary>
    /// Handler signature used by every RegisterItem callback. When rightUse is false it shows the
    /// next tip from m_wrongTipInfo; when true it sets the step's flag and plays the step.
    /// </summary>
    void UseIdols(bool rightUse, int index)
    {
        if (rightUse)
        {
            // The flag is set before the one-second delay. If the player leaves during the delay,
            // ValidateLayers still rebuilds the opened chest on return.
            GameState.Set("33_ho_idols_used");
            m_zoneUseIdols.Hide();
            PlaySound("33/33_install_statuetki_open");
            foreach (var item in m_idol1Installed)
            {
                item.Show();
                
            }
            // After 1 s the statuettes vanish, the closed chest is swapped for the open one, and
            // the watering can and picture part inside become visible. ValidateLayers applies the
            // same end state at once for "33_ho_idols_used".
            AddTimer(1.0f, delegate (Timer timer)
            {
                m_layerSundukClose.Hide();
                foreach (var item in m_idol1Installed)
                {
                    item.Hide();
                }
                m_layerSundukOpen.Show();
                m_hoLeyka[0].Show();
                m_hoPicturePart[0].Show();
                   
            });

        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }
        
    }



    void UseLeyka(bool rightUse, int index)
    {
        if (rightUse)
        {
            GameState.Set("33_ho_leyka_used");
            PlaySound("33/33_wood_water_nut");
            m_zoneUseLeyka.Hide();
            m_Poroshok6.Play();
            // The broom zone appears here, but UseMetla only gets a broom once the yarn step has
            // revealed it.
            m_zoneUseMetla.Show();
        }
        else
        {

            ShowTip(m_wrongTipInfo.GetNext());
        }
    }



    void UsePicture(bool rightUse, int index)
    {
        if (rightUse)
        {

            m_zoneUsePicture.Hide();
            PlaySound("33/33_remont_kartiny");
            GameState.Set("33_ho_foto_used");
            m_Kartina1.Play();
            // Completing the picture reveals the valve sprite.
            m_hoVentel[0].Show();
        }
        else
        {

            ShowTip(m_wrongTipInfo.GetNext());
        }
    }




    void UseVentil(bool rightUse, int index)
    {
        if (rightUse)
        {
            m_zoneUseVentil.Hide();
            GameState.Set("33_ho_ventil_used");
            PlaySound("33/33_install_kran_open_water");
            Debug.Log("ВЕНТИЛЬ УСТАНОВЛЕН");
            m_ventil3.Play();

            // The zone is hidden above, so the handler is attached only once per visit. When the
            // install animation finishes it gives way to the looping idle valve sequence.
            m_ventil3.onFinish += delegate (CompositionSequence fin)
            {
                m_ventil3.StopAndHide();
                m_ventilIdle4.ShowAndPlay();

            };


        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }
    }



    void UseVereteno(bool rightUse, int index)
    {
        if (rightUse)
        {
            m_zoneUseVereteno.Hide();
            GameState.Set("33_ho_vereteno_used");
            m_Pryalka5.Play();
            PlaySound("33/33_priyalka");


            // The yarn sprite appears 3.8 s after the spinning wheel starts, so it shows while the
            // wheel animation runs.
            AddTimer(3.8f, delegate (Timer timer)
            {
                m_hoPryaga[0].Show();

            });



            Debug.Log("ВЕРЕТЕНО УСТАНОВЛЕН");

        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }

    }



    void UsePryaga(bool rightUse, int index)
    {
        if (rightUse)
        {
            m_zoneUsePryaga.Hide();
            GameState.Set("33_ho_pryaga_used");
            PlaySound("33/33_remont_broom");
            m_Venik7.Play();

            // The broom sprite appears 2 s into the broom-making sequence.
            AddTimer(2.0f, delegate (Timer timer)
            {
                m_hoMetla[0].Show();
            });



        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }

    }




    void UseMetla(bool rightUse, int index)
    {
        if (rightUse)
        {

            m_zoneUseMetla.Hide();
            GameState.Set("33_ho_metla_used");
            PlaySound("33/33_poroshok");
            m_Poroshok_VEnik2.ShowAndPlay();
            // The scattered powder disappears at the start of sweeping. The powder heap fades only
            // when the sweep sequence finishes, and the powder item is revealed at that same
            // moment.
            m_sonnoeZelieRassipannoe10.Hide();


            m_Poroshok_VEnik2.onFinish += delegate (CompositionSequence fin)
            {
                m_sonnoeZelieGorka6.FadeOutAndHide();
                m_hoPowder[0].Show();
            };





        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }

    }

    void UsePowder(bool rightUse, int index)
    {
        if (rightUse)
        {

            m_zoneUsePowder.Hide();
            GameState.Set("33_ho_powder_used");
            PlaySound("33/33_poroshok_v_meshok");
            m_Meshocek8.Play();


            // The pickup zone becomes clickable only after the bag-filling animation ends.
            m_Meshocek8.onFinish += delegate (CompositionSequence finish)
            {
                m_zoneFindDreampowder.Show();

            };


        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }

    }








    public override void OnLeave()
    {
        base.OnLeave();
    }

    /// <summary>
    /// Replays every saved step flag to rebuild the scene without animations or sounds. The blocks
    /// run in puzzle order, so a later step's Hide overrides an earlier step's Show.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();
        if (GameState.Has("33_ho_idols_used"))
        {
            m_zoneUseIdols.Hide();
            m_layerSundukClose.Hide();
            m_layerSundukOpen.Show();
            m_hoLeyka[0].Show();
            m_hoPicturePart[0].Show();
        }


        // Restores the watering-can result without playing the sequence.
        if (GameState.Has("33_ho_leyka_used"))
        {
            m_zoneUseLeyka.Hide();
            m_Poroshok6.Rewind();
            m_Poroshok6.Rewind(true);
            // This shows the broom zone whenever the watering can was used. The "33_ho_metla_used"
            // block below hides it again once the broom step is done.
            m_zoneUseMetla.Show();
        }

        if (GameState.Has("33_ho_foto_used"))
        {
            m_zoneUsePicture.Hide();
            m_Kartina1.Rewind(true);
            m_hoVentel[0].Show();
        }


        // The install sequence is skipped and only the looping idle valve is shown.
        if (GameState.Has("33_ho_ventil_used"))
        {
            m_zoneUseVentil.Hide();
            m_ventil3.StopAndHide();
            m_ventilIdle4.ShowAndPlay();

        }


        if (GameState.Has("33_ho_vereteno_used"))
        {
            m_zoneUseVereteno.Hide();
            m_Pryalka5.Rewind(true);
            m_hoPryaga[0].Show();

        }

        if (GameState.Has("33_ho_pryaga_used"))
        {
            m_zoneUsePryaga.Hide();
            m_Venik7.Rewind(true);
            m_hoMetla[0].Show();
        }

        // Restores the swept state. The sweep sequence is shown and rewound rather than played,
        // and both powder sprites are hidden outright instead of faded.
        if (GameState.Has("33_ho_metla_used"))
        {
            m_zoneUseMetla.Hide();
            m_Poroshok_VEnik2.Show();
            m_Poroshok_VEnik2.Rewind(true);
            m_sonnoeZelieRassipannoe10.Hide();
            m_sonnoeZelieGorka6.Hide();
            m_hoPowder[0].Show();

        }

        // The pickup zone and bag come back if the bag was filled. This is reached only when the
        // scene is entered before "33_ho_complete" is set.
        if (GameState.Has("33_ho_powder_used"))
        {
            m_zoneUsePowder.Hide();
            m_Meshocek8.Rewind(true);
            m_zoneFindDreampowder.Show();
            m_sonnoeZelieMeshok4.Show();
        }


        // The broom zone is shown again when both yarn and watering can are done and the broom has
        // not yet been used.
        if (GameState.Has("33_ho_pryaga_used") && GameState.Has("33_ho_leyka_used") && !GameState.Has("33_ho_metla_used"))
        {
            m_zoneUseMetla.Show();
        }

    }
}

/*
 * Runs a zoomed puzzle view in which a blowtorch removes the grille, grease frees a rusted valve,
 * two valves are turned and a decoder is picked up, with each step stored as a GameState flag.
 * Each task callback in Start has two paths: when the task is not yet complete it plays an
 * animation and sets flags, and when it is complete it sets the same flags and rewinds the
 * animation instead. Both paths then call ValidateLayers, which works out which zones to show from
 * the flags alone and disables the view once both valves are turned and the decoder is found. The
 * logjam view reads the two valve flags by their literal string values.
 */
using System;
using Actions;
using UnityEngine;

public class Scene_14_zoom_grille : ZoomSceneRound
{
    /// <summary>
    /// The logjam view reads the values of GS_VALVE_CLICK and GS_VALVE_RUSTY_CLICK as string
    /// literals, so these values must stay in step with it.
    /// </summary>
    public const string GS_VALVE_CLICK = "14_zoom_grille_valve_click";
    public const string GS_VALVE_RUSTY_CLICK = "14_zoom_grille_valve_rusty_click";
    public const string GS_GRILL_IS_OFF = "14_zoom_grille_grill_off";
    public const string GS_GRILL_START = "14_zoom_grille_grill2_off";
    public const string GS_RUST_IS_OFF = "14_zoom_grille_rusty_off";
    public const string GS_DECODER_FIND = "14_zoom_grille_dekoder_find";

    [SerializeField]
    ActiveZone m_zoneApplyBlowtorch;
    [SerializeField]
    ActiveZone m_zoneValve;
    [SerializeField]
    ActiveZone m_zoneValveRusty;
    [SerializeField]
    ActiveZone m_zoneValveClean;
    [SerializeField]
    ActiveZone m_zoneFindDecoder;

    [SerializeField]
    Sprite m_layerGrille;
    [SerializeField]
    Sprite m_layerRusty;
    [SerializeField]
    Sprite m_layerDecoder_B;

    [SerializeField]
    CompositionSequence m_grilleAction2;
    [SerializeField]
    CompositionSequence m_rustAction3;
    [SerializeField]
    CompositionSequence m_valveLeftRotation4;
    [SerializeField]
    CompositionSequence m_valveRightRotation5;
   

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "14_rock_passage";
        // Every sequence is stopped and every zone except the blowtorch zone is hidden, so the
        // ValidateLayers call that follows decides on its own which zones come back from the
        // stored flags.
        m_grilleAction2.Stop();
        m_rustAction3.Stop();
        m_valveLeftRotation4.Stop();
        m_valveRightRotation5.Stop();
        m_zoneValveClean.Hide();
        m_zoneValveRusty.Hide();
        m_zoneValve.Hide();
        m_zoneFindDecoder.Hide();
        ValidateLayers();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneApplyBlowtorch, "14_zoom_grille_grid_click");
        
        AddApplyToolTask("13_blowtorch", m_zoneApplyBlowtorch, (task) =>
        {
            if (!task.complete)
            {
                GameState.SetIfNot(GS_GRILL_START);
                Debug.Log("решетка залуплянулась");
                m_zoneApplyBlowtorch.Hide();
                m_grilleAction2.Play();
                AudioSystem.PlaySound("14/14_dragon_fire");
                // GS_GRILL_IS_OFF is set only when this animation finishes, so the valve and
                // decoder zones stay hidden until then. The ValidateLayers call at the end of this
                // branch therefore shows nothing that depends on the grille.
                m_grilleAction2.onFinish += finish =>
                {
                    GameState.SetIfNot(GS_GRILL_IS_OFF);
                    Debug.Log("решетка разогрелалась");
                    ValidateLayers();
                };  
                ValidateLayers();              
            }
            else
            {
                GameState.SetIfNot(GS_GRILL_START);
                // This path sets both grille flags in the same order as the animated path and
                // rewinds the sequence instead of playing it, so no animation or sound runs.
                m_grilleAction2.Rewind(true);
                GameState.SetIfNot(GS_GRILL_IS_OFF);
                m_zoneApplyBlowtorch.Hide();
                ValidateLayers();
            }
                          
        }, false);

        AddFindToolTask("16_decoder#2", m_layerDecoder_B.gameObject, m_zoneFindDecoder, task =>
        {
            m_zoneFindDecoder.Hide();
            GameState.SetIfNot(GS_DECODER_FIND);
            ValidateLayers();
        });


        ShowTipOnClick(m_zoneValveRusty, GS_VALVE_CLICK);
        AddApplyToolTask("13_grease", m_zoneValveRusty, task =>
        { if (!task.complete)
            {
                m_zoneValveRusty.Hide();
                m_rustAction3.Play();
                // GS_RUST_IS_OFF is set as soon as the animation starts, but this path shows the
                // clean valve zone only when the animation finishes.
                GameState.SetIfNot(GS_RUST_IS_OFF);
                AudioSystem.PlaySound("14/14_smazka");
                m_rustAction3.onFinish += finish =>
                {
                    m_zoneValveClean.Show();
                    ValidateLayers();
                };
            }
            else 
           {
                GameState.SetIfNot(GS_RUST_IS_OFF);
                m_rustAction3.Rewind(true);
                m_zoneValveRusty.Hide();
               m_zoneValveClean.Show();
                ValidateLayers();
            }
          
        }, false);

        // m_zoneValve is shown only while the grille is off; once
        // GS_VALVE_CLICK is set, ValidateLayers hides it again.
        AddTriggerTask(m_zoneValve, task => { 
           
            if (!task.complete)
            {
                m_valveLeftRotation4.Play();
                AudioSystem.PlaySound("14/14_ventil");

                GameState.SetIfNot(GS_VALVE_CLICK);
                ValidateLayers();
            }
            else
            {
                m_valveLeftRotation4.Rewind(true);               
                m_zoneValve.Hide();
            }               
          
        }, Cursor.Type.HandAnimated);




        AddTriggerTask(m_zoneValveClean, task =>
        {
            // The flag is set before the branch, so both paths record it. ValidateLayers uses it
            // to stop showing the clean zone again, and it is one of the three flags that disable
            // the view.
            GameState.SetIfNot(GS_VALVE_RUSTY_CLICK);
            if (!task.complete)
            {
               
                m_zoneValveClean.Hide();
                m_valveRightRotation5.Play();
                AudioSystem.PlaySound("14/14_ventil");
                m_valveRightRotation5.onFinish += finish =>
                {
                    m_zoneValveClean.Hide();
                    ValidateLayers();
                };
               
            }
            else
            {
                m_valveRightRotation5.Rewind(true);
                m_zoneValveClean.Hide();
                Debug.Log("valve clean clicked");
                Debug.Log("state On");
                ValidateLayers();
            }
        }, Cursor.Type.HandAnimated);

        ValidateLayers();      
    }


    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The valve zone appears once the grille is off; the rusty valve zone appears then too,
        // until the grease is applied.
        if (GameState.Has(GS_GRILL_IS_OFF) && !GameState.Has(GS_VALVE_CLICK))
        {
            m_zoneValve.Show();
        }
        if (GameState.Has(GS_GRILL_IS_OFF) && !GameState.Has(GS_RUST_IS_OFF))
        {
            Debug.Log("ручка вентиля запуталась");

            m_zoneValveRusty.Show();
        }

        // Example: with the grille off and grease applied but the clean valve not yet turned,
        // GRILL_IS_OFF and RUST_IS_OFF are set and VALVE_RUSTY_CLICK is not, so the clean zone is
        // shown. This method never hides the rusty zone itself; the grease callback does that.
        if (GameState.Has(GS_GRILL_IS_OFF) && GameState.Has(GS_RUST_IS_OFF) && !GameState.Has(GS_VALVE_RUSTY_CLICK))
        {
            m_zoneValveClean.Show();
        }
      
        if (GameState.Has(GS_GRILL_IS_OFF) && GameState.Has(GS_VALVE_CLICK))
        {
            m_zoneValve.Hide(); 
            Debug.Log("ручка вентиля распуталась");
        }
       
        // Disable needs both valve flags and GS_DECODER_FIND. The order in which they are set does
        // not matter, because each callback runs this method again.
        if (GameState.Has(GS_VALVE_RUSTY_CLICK) && GameState.Has(GS_VALVE_CLICK) && GameState.Has(GS_DECODER_FIND))
        {
            Disable();
        }

        if (GameState.Has(GS_GRILL_IS_OFF) && !GameState.Has(GS_DECODER_FIND))
        {
            m_zoneFindDecoder.Show();
        }
    }
    public override void OnLeave()
    {
        base.OnLeave();

        // Stops the sounds started by the task callbacks, so none of them keeps playing after the
        // view is left.
        AudioSystem.StopSound("14/14_ventil");
        AudioSystem.StopSound("14/14_smazka");
        AudioSystem.StopSound("14/14_dragon_fire");
    }
}

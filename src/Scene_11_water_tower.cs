/*
 * Runs a main location: it sets the music and the return location, hides the ladder, balloon and
 * broom layers, and wires links to the caretaker room, the tank level and three zooms.
 * ValidateLayers rebuilds what is visible from game-state flags and held tools. It runs at Start,
 * after each zoom closes, and from DoUpdate when the vise zoom has raised a one-shot flag. Three
 * bat zones form a cycle: hovering one plays a flight, then shows the next idle and zone, and the
 * third leads back to the first. The scene is marked complete once the ladder sticks are set and
 * the nitrogen balloon is held.
 */
using UnityEngine;

public class Scene_11_water_tower : QuestScene
{
    [SerializeField]
    ActiveZone m_zonePortalBack;

    [SerializeField]
    Sprite[] m_layerLadder1 = new Sprite[1]; 

    [SerializeField]
    ActiveZone m_zoomLadder;

    [SerializeField]
    ActiveZone m_zoneLevelTank;

    [SerializeField]
    ActiveZone m_zoomBalloon;

    [SerializeField]
    ActiveZone m_zoomVise;

    [SerializeField]
    ActiveZone m_zoneBat1;

    [SerializeField]
    ActiveZone m_zoneBat2;

    [SerializeField]
    ActiveZone m_zoneBat3;

    [SerializeField]
    Sprite m_layerBalloon;

    [SerializeField]
    Sprite m_layerBalloonFrost;

    [SerializeField]
    Sprite m_layerBroom;

    [SerializeField]
    Sprite m_layerBroomShort;

    [SerializeField]
    Sprite m_layerSverlo;







    [SerializeField]
    CompositionSequence m_mouseLeft18;

    [SerializeField]
    CompositionSequence m_mouseRight17;

    [SerializeField]
    CompositionSequence m_IDLE14;

    [SerializeField]
    CompositionSequence m_IDLE25;

    [SerializeField]
    CompositionSequence m_IDLE36;

    [SerializeField]
    CompositionSequence m_Perelet122;

    [SerializeField]
    CompositionSequence m_Perelet231;

    [SerializeField]
    CompositionSequence m_Perelet313;


    public override void Awake()
    {
        base.Awake();

        
        AudioSystem.PlayMusic("track102");

        m_returnLocationID = "10_room_caretaker";

        foreach(Sprite spr1 in m_layerLadder1)
        {
            spr1.Hide();
        }

        m_layerBalloon.Hide();
        m_layerBalloonFrost.Hide();
        m_layerBroom.Hide();
        m_layerBroomShort.Hide();

        m_zoneLevelTank.Hide();
        // Only the first bat zone starts active; the second and third appear as the flight cycle
        // reaches them.
        m_zoneBat2.Hide();
        m_zoneBat3.Hide();

        // IDLE14 is left as the starting pose, while the other idles and all three flights start
        // hidden.
        m_IDLE25.StopAndHide();
        m_IDLE36.StopAndHide();
        m_Perelet122.StopAndHide();
        m_Perelet231.StopAndHide();
        m_Perelet313.StopAndHide();

        CreateLevelLink(m_zonePortalBack, "10_room_caretaker", Cursor.Type.MoveDown);
        CreateLevelLink(m_zoneLevelTank, "12_tank",Cursor.Type.MoveUp);

        CreateZoomLink(m_zoomLadder, "11_zoom_ladder");
        CreateZoomLink(m_zoomBalloon, "11_zoom_balloon");
        CreateZoomLink(m_zoomVise, "11_zoom_vise");
    }

    public override void Start()
    {
        base.Start();

        PlayRandomAnimation(m_mouseLeft18);
        PlayRandomAnimation(m_mouseRight17);

        // Each hover hides its own zone and idle before flying, so the same bat can't be triggered
        // twice mid-flight.
        m_zoneBat1.onMouseEnter += (enter) =>
            {
                m_zoneBat1.Hide();
                m_IDLE14.StopAndHide();

                m_Perelet122.ShowAndPlay();
                AudioSystem.PlaySound("11/11_bat_fly_1",false);

                m_Perelet122.onFinish += (fin) =>
                    {
                        m_Perelet122.StopAndHide();

                        m_IDLE25.ShowAndPlay();
                        m_zoneBat2.Show();
                    };
            };

        m_zoneBat2.onMouseEnter += (enter) =>
        {
            m_zoneBat2.Hide();
            m_IDLE25.StopAndHide();

            m_Perelet231.ShowAndPlay();
            AudioSystem.PlaySound("11/11_bat_fly_2", false);

            m_Perelet231.onFinish += (fin) =>
            {
                m_Perelet231.StopAndHide();

                m_IDLE36.ShowAndPlay();
                m_zoneBat3.Show();
            };
        };

        m_zoneBat3.onMouseEnter += (enter) =>
        {
            m_zoneBat3.Hide();
            m_IDLE36.StopAndHide();

            m_Perelet313.ShowAndPlay();
            AudioSystem.PlaySound("11/11_bat_fly_3", false);

            m_Perelet313.onFinish += (fin) =>
            {
                m_Perelet313.StopAndHide();

                m_IDLE14.ShowAndPlay();
                m_zoneBat1.Show();
            };
        };

        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // The drill and insert-wood sounds come from the ladder zoom; stopping them here keeps
        // them from running on after that zoom closes.
        AudioSystem.StopSound("11/11_drill");
        AudioSystem.StopSound("11/11_insert_wood");
        ValidateLayers();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // The vise zoom sets this flag from its complete branch; removing it before validating
        // means each setting triggers exactly one refresh.
        if (GameState.Has("11_zoom_vise_need_to_validate_loc"))
        {
            GameState.Remove("11_zoom_vise_need_to_validate_loc");
            ValidateLayers();
        }
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        UnityEngine.Debug.Log("starting validate");

        if(GameState.Has("11_ladder_sticks_set"))
        {
            m_zoneLevelTank.Show();

            // There is no else branch: the ladder sprites and the tank link are shown here and
            // hidden only by Awake.
            foreach(Sprite spr1 in m_layerLadder1)
            {
                spr1.Show();
            }
        }

        if (GameState.Has("11_balloon_set"))
        {
            m_layerBalloon.Show();
        } else
        {
            m_layerBalloon.Hide();
        }

        if (GameState.Has("11_balloon_frozen"))
        {
            m_layerBalloonFrost.Show();
        }
        else
        {
            m_layerBalloonFrost.Hide();
        }

        // The broom appears once it is set in the vise, and the final check below runs after this
        // one, so a sawn broom ends hidden even though both flags are present.
        if (GameState.Has("11_vise_broom_set"))
        {
            m_layerBroom.Show();
        }

        if(GameState.Has("11_vise_broom_final"))
        {
            m_layerBroom.Hide();
        }

        if(Tools.Have("11_borer"))
        {
            m_layerSverlo.Hide();
        }

        // Once the broom pieces are held, the vise zoom link is hidden.
        if(Tools.Have("11_broom_pieces"))
        {
            m_zoomVise.Hide();
        }

        // The balloon zoom clears its own flags when the balloon is taken, so completion reads the
        // nitrogen balloon tool rather than those flags.
        if(GameState.Has("11_ladder_sticks_set") && Tools.Have("11_balloon_nitrogen"))
        {
            Map.CompleteScene("11_water_tower");
        }
    }

    public override Vector2? GlobalHintCandidate()
    {
        // While this flag is set, the hint points to the tank link instead of the default
        // candidate.
        if (GameState.Has("12_zoom_hatch_need_apply_robot"))
        {
            return m_zoneLevelTank.globalPos;
        }

        return base.GlobalHintCandidate();
    }
}

/*
 * Tribune close-up holding a postcard note and two pickups, an arrow and a skull. Each pickup sets
 * its own flag and calls ValidateLayers, which disables the close-up once both flags exist.
 */
using UnityEngine;

public class Scene_26_zoom_tribune : ZoomSceneRound {

public const string GS_SKULL_TRIBUNE_FIND = "26_tribune_skull_find";
public const string GS_ARROW_TRIBUNE_FIND = "26_tribune_arrow_find";
public const string GS_CLAMP_1_TRIBUNE_FIND = "26_tribune_clamp_1_find";


    [SerializeField] private ActiveZone m_zoneFindSkull;
    [SerializeField] private ActiveZone m_zoneFindArrow;

    [SerializeField] private ActiveZone m_zoneNote261;
    [SerializeField] private Sprite m_layerSkull;
	[SerializeField] private GameContainer m_layerArrow;

    public override void Awake() 
    {
		
		base.Awake();
		Debug.Log("startLoc26zomm_tribune");
	}
	
	public override void Start()
    {   
        base.Start();

        // Assigned with =, replacing any earlier click handler on the note zone.
        m_zoneNote261.onMouseClick = click => {
            ShowPostCard("post_26_1");
        };

        AddFindToolTask("27_arrow", m_layerArrow.gameObject, m_zoneFindArrow, task => {
             GameState.SetIfNot(GS_ARROW_TRIBUNE_FIND);
             ValidateLayers();
          });

          AddFindToolTask("26_skull#1", m_layerSkull.gameObject, m_zoneFindSkull, task => {
              GameState.SetIfNot(GS_SKULL_TRIBUNE_FIND);
              ValidateLayers();
          });
       
            // Runs after the tasks are registered, so a revisit with both items already taken
            // disables the close-up at once.
            ValidateLayers();
	}

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        if(GameState.Has(GS_SKULL_TRIBUNE_FIND) && GameState.Has(GS_ARROW_TRIBUNE_FIND) )
        {
            Disable();
        }
    }
}

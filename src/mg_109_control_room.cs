/*
 * Implements a grid puzzle with hooks and lamps. The player drags hooks onto free cells of a 5 by
 * 6 field, and a hook whose two end points both land on lamps joins them. Play is locked until a
 * fuse tool is applied. From then on, every drop or pickup recomputes which lamps are lit. Once
 * every lamp reports its win flag, the scene blinks the lamps and completes. A press held past 0.2
 * seconds starts a drag. A tap selects a hook, and a second tap on the same hook redeploys it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MG_Tools;

public class mg_109_control_room : MinigameScene {
	
	/// <summary>
	/// The field holds 0 for a free cell, 1 for a blocked cell and 2 for a cell taken by a hook.
	/// Only cells holding 0 accept a drop.
	/// </summary>
	public class Field:MG_Tools.Field_matrix
	{
		public override void Init(BoxCollider collider)
		{
			base.Init(collider);
			this.HEIGHT=5;
			this.WIDTH=6;
			// The rows are indexed by height and the columns by width, so for example m_map[2,0]
			// is 1, blocking the first column of the third row.
			this.m_map = new int[,] {
				{0, 1, 0, 0, 0, 1},
	            {0, 0, 1, 0, 0, 0},
	            {1, 0, 0, 1, 0, 0},
	            {0, 0, 0, 0, 1, 0},
	            {1, 0, 1, 0, 0, 0}
			};
		}

		/// <summary>
		/// The indexer takes height first, but IsInBounds is given a Point with width as x.
		/// Out-of-range reads log an error and return -1, and out-of-range writes are ignored.
		/// </summary>
		public override int this[int heightPos,int widthPos]{
			get
			{
				if(IsInBounds(new Point(widthPos,heightPos)))return map[heightPos,widthPos];
				else
				{
					Debug.Log ("ERRORE INDEXING");
					return -1;
				}
			}
			set
			{
				if(IsInBounds(new Point(widthPos,heightPos)))m_map[heightPos,widthPos]=value;
				else
				Debug.Log ("ERRORE INDEXING");
			}
		}
		public int[,] map_editable{
			get
			{
				return m_map;
			}
			set
			{
				m_map=value;
			}
		}
	}

	List<String> randomMusic=new List< String>(){"track02","track101","track103","track104","track105"};
	[SerializeField]
	private BoxCollider m_bounds;
	[SerializeField]
	private mg27_lamps[] m_lamps;
	[SerializeField]
	private mg27_elhook[] m_elhooks;
	[SerializeField]
	private GameContainer m_layerCap;
	[SerializeField]
	private Sprite		  m_layerFuze;
	[SerializeField]
	private ActiveZone 	  m_zoneUseFuze;
    public Vector2 m_startPos=Vector2.zero;
    public Vector2 m_diff=Vector2.zero;
    public Field m_field=new Field();

	/// <summary>
	/// Reads each lamp's winSwich instead of swiched. With an empty lamp array, it returns true.
	/// </summary>
	public bool IsWin()
	{	
		foreach(mg27_lamps lamp in m_lamps)
		{
			if(!lamp.winSwich)return false;
		}
		return true;
	}
	/// <summary>
	/// Collects every hook whose IsCasted accepts the given position. The result is an empty list
	/// when none match.
	/// </summary>
	public List<mg27_elhook> CastedHooks(Vector3 mousePos)
	{
		List<mg27_elhook> castedHooks=new List<mg27_elhook>();
		for(int i=0;i<m_elhooks.Length;i++)
		{
			if(m_elhooks[i].IsCasted(mousePos))
			{
				castedHooks.Add(m_elhooks[i]);
			}
		}
		return castedHooks;
	}
	
	public override void Awake()
	{
		base.Awake();
		m_returnLocationID="109_elevator";
		m_layerFuze.Hide();
	}

	/// <summary>
	/// The lamp state is rebuilt from scratch on each call: every lamp is cleared, each placed hook
	/// is attached to the lamps under its two ends, and any lamp with at least one hook is lit.
	/// </summary>
	public void CalculateLightSwich()
	{
		for(int i=0;i<m_lamps.Length;i++)
		{
			m_lamps[i].swiched=false;
			m_lamps[i].m_joined_hooks.Clear();
		}
		for (int j = 0; j < m_elhooks.Length; j++) 
		{
			if(m_field.IsInBounds(m_elhooks[j].posOnMap))
			{
			    // The hook offsets are added with y negated. For example, a hook at (2,3) with
			    // pointHook1 (1,1) checks cell (3,2).
			    if(m_field.IsInBounds(m_elhooks[j].posOnMap+new Point(m_elhooks[j].pointHook1.x,-m_elhooks[j].pointHook1.y)))
			    {
			    	if(m_field.IsInBounds(m_elhooks[j].posOnMap+new Point(m_elhooks[j].pointHook2.x,-m_elhooks[j].pointHook2.y)))
			    	{
						mg27_lamps lamp1=FindeLampByCoord(m_elhooks[j].posOnMap+new Point(m_elhooks[j].pointHook1.x,-m_elhooks[j].pointHook1.y));
						mg27_lamps lamp2=FindeLampByCoord(m_elhooks[j].posOnMap+new Point(m_elhooks[j].pointHook2.x,-m_elhooks[j].pointHook2.y));
						// A hook counts only if both of its ends sit on lamps. A hook with one end
						// on empty ground lights nothing.
						if(lamp1!=null&&lamp2!=null)
						{
							lamp1.m_joined_hooks.Add(m_elhooks[j]);
							lamp2.m_joined_hooks.Add(m_elhooks[j]);
						}
					}
			    }
			}
		}
		for(int i=0;i<m_lamps.Length;i++)
		{
			if(m_lamps[i].m_joined_hooks.Count>0)
			{
				m_lamps[i].swiched=true;
			}
		}
		if(IsWin())
		{
			Blink();
		}
	}
	/// <summary>
	/// Sets the fuse-enabled flag, then waits 0.1 seconds. It then repeats a cycle three times: 0.1
	/// seconds, all lamps off, 0.1 seconds, all lamps on. After that it calls OnComplete, about 1.3
	/// seconds in total.
	/// </summary>
	public void Blink()
	{
		GameState.Set("109_lift_pult_fuze_enabled",true);
		RunAction(Actions.Sequence.Create (
			Actions.Nop.Create(0.1f),
			Actions.Repeat.Create(Actions.Sequence.Create(
			Actions.Nop.Create(0.1f),
			Actions.CallFunc.Create (()=>{
				foreach (mg27_lamps lamp in m_lamps)
				{
					lamp.swiched=false;
				}
								}),
				Actions.Nop.Create(0.1f),
				Actions.CallFunc.Create (()=>{
				foreach (mg27_lamps lamp in m_lamps)
				{
					lamp.swiched=true;
				}
								})),3),
			Actions.CallFunc.Create(() =>
			{
			    OnComplete();
			}
		)));
	}
	/// <summary>
	/// The search is linear and returns the first lamp with a matching position. The result is null
	/// both outside the field and on cells that have no lamp.
	/// </summary>
	public mg27_lamps FindeLampByCoord(Point tCoord)
	{
		if(m_field.IsInBounds(tCoord))
		{
			foreach (mg27_lamps lamp in m_lamps)
			{
				if(lamp.posOnMap==tCoord)return lamp;
			}
			return null;
		}
		else
		return null;
	}
	/// <summary>
	/// A drop on a free cell snaps the hook to that cell's centre, frees its previous cell and
	/// marks the new one 2. Any other drop sends the hook home with position (-1,-1). Both paths
	/// recompute the lights.
	/// </summary>
	public void DropHook(mg27_elhook elhook,Vector2 vec2)
	{
		Point coord=m_field.GetCoordByCenter(vec2);
		if(m_field.IsInBounds(coord)&&m_field[coord]==0)
		{
			AudioSystem.PlaySound ("109/mg/10_detail_on_field",false);
			elhook.transform.position=m_field.GetNearestPos(coord);
			if(m_field.IsInBounds(elhook.posOnMap))
			{
				m_field[elhook.posOnMap]=0;
			}
			elhook.posOnMap=coord;
			m_field[coord]=2;
			elhook.DeployAnim (m_field.cellWidth, m_field.cellHeight, true);
			CalculateLightSwich ();
		}
		else
		{
			AudioSystem.PlaySound ("109/mg/10_detail_home",false);
			if(m_field.IsInBounds(elhook.posOnMap))
			{
				m_field[elhook.posOnMap]=0;
			}
			elhook.posOnMap=new Point(-1,-1);
			elhook.GoBeck();
			elhook.DeployAnim (m_field.cellWidth, m_field.cellHeight, false);
			CalculateLightSwich ();
		}
	}
	
	/// <summary>
	/// Picking a hook up takes it off the grid at once, so the lamps update before the drag. It
	/// also clears any tap selection, so a dragged hook is never left selected.
	/// </summary>
	public void OnHookMouseDrag(MouseResponder mr)
	{
		AudioSystem.PlaySound ("109/mg/10_get_detail");
		mg27_elhook elhook = mr.GetComponent<mg27_elhook> ();
		if(elhook.deployed)
    	{
			elhook.DeployAnim (m_field.cellWidth, m_field.cellHeight, false);
		}
		if(m_field.IsInBounds(elhook.posOnMap))
		{
			m_field[elhook.posOnMap]=0;
		}
		elhook.posOnMap	=new Point (-1, -1);
		CalculateLightSwich ();
		if (mg27_elhook.slectedHook) {
			mg27_elhook.slectedHook.selected = false;
			mg27_elhook.slectedHook = null;
		}
		elhook.m_isDrag = true;
		
		#region
		{
			if (!elhook.isFlying) {
				App.TrackMouse (vec1 =>
                {
	                if (!elhook.isFlying)
	                {
	                    if (this.m_startPos != vec1)
	                    {
	                        // The hook is drawn offset above and to the left of the pointer, with
	                        // a larger offset on phones, so the finger does not cover it.
	                        if (App.isPhone)
	                            elhook.transform.position = new Vector3(vec1.x - 20, vec1.y + 100, elhook.transform.position.z);
	                        else
	                            elhook.transform.position = new Vector3(vec1.x - 15, vec1.y + 75, elhook.transform.position.z);
	                    }
	                    this.m_startPos = vec1;
	                }
}, vec2 => {
					if (!elhook.isFlying) {
						elhook.m_isDrag = false;
					   
						DropHook (elhook, new Vector2(elhook.transform.position.x, elhook.transform.position.y));
					}
				});
			} else {
				elhook.m_isDrag = false;
			}
		}
		
		#endregion
	}
	/// <summary>
	/// A tap on a free hook selects it and retracts it. A second tap on the same hook deselects it
	/// and, if its x is above zero, marks its cell taken again, redeploys it and recomputes the
	/// lights.
	/// </summary>
	public void OnHookTap(MouseResponder mr)
	{
		mg27_elhook elhook = mr.GetComponent<mg27_elhook> ();
		if (null == mg27_elhook.slectedHook) {
			mg27_elhook.slectedHook = elhook;
			elhook.selected = true;
			if(elhook.deployed)
			{
				elhook.DeployAnim (m_field.cellWidth, m_field.cellHeight, false);
			}
		} else {
			if (elhook.selected&&mg27_elhook.slectedHook==elhook) {
				mg27_elhook.slectedHook = null;
				elhook.selected = false;
				if(elhook.posOnMap.x>0)
				{
				if(m_field.IsInBounds(elhook.posOnMap))
				{
					m_field[elhook.posOnMap]=2;
				}
				elhook.DeployAnim (m_field.cellWidth, m_field.cellHeight, true);
				CalculateLightSwich ();
				}
			}
		}
	}
    //Работа с перетаскиванием
    public void OnPrepareDrag(MouseResponder mr)
    {
        // The drag begins only if the button is still held 0.2 seconds later. A shorter press does
        // not call OnHookMouseDrag.
        m_diff = (Vector2)App.mousePosition2D - (Vector2)mr.transform.position;
        m_startPos = (Vector2)App.mousePosition;
        AddTimer(0.2f, (t) =>
        {
            if (Input.GetMouseButton(0))
            { OnHookMouseDrag(mr); }
        });
    }
	/// <summary>
	/// Hooks 0 and 1 stay hidden and readyToPlay stays false until the fuse is applied. The apply
	/// callback is the only place that enables play and attaches the hook input handlers.
	/// </summary>
	public override void Start()
	{
		base.Start();
		m_field.Init(m_bounds);
		m_elhooks [0].Hide ();
		m_elhooks [1].Hide ();
		GenericPanel<MinigamePanel>.Hide ();
		GenericPanel<InventoryPanel>.Show ();
		if(IngamePanel.instance!=null)
		{
		   	IngamePanel.instance.ShowGadgets();
		}
		readyToPlay = false;
		ShowTipOnClick (m_zoneUseFuze, "109_need_fuze");
		AddApplyToolTask ("106_fuse", m_zoneUseFuze, task => {
		    GameState.Set("mq_109_need_apply_fuze", false);
			m_zoneUseFuze.Hide ();
			if (!task.complete) {
				m_layerFuze.Show ();
				AudioSystem.PlaySound ("109/109_instal_capsul");
				AddTimer (0.7f,timer =>{
					// After 0.7 seconds, the cap slides 600 units left over one second. On an
					// already completed task it is simply hidden instead.
					m_layerCap.MoveTo (new Vector2 (m_layerCap.x - 600, m_layerCap.y), 1.0f);
				});
			} else {
				m_layerCap.Hide ();
			}
			readyToPlay = true;
			m_elhooks [0].Show ();
			m_elhooks [1].Show ();
			GenericPanel<MinigamePanel>.Show ();
			GenericPanel<InventoryPanel>.Hide ();
			if(IngamePanel.instance!=null)
			{
			   IngamePanel.instance.HideGadgets();
			}
			// The portal back is hidden once play starts, so the player cannot leave through it
			// mid-puzzle.
			if(GameObject.Find("portal_back"))
				GameObject.Find("portal_back").GetComponent<ActiveZone>().Hide();
			foreach (mg27_elhook elhook in m_elhooks)
			{
				elhook.OnHookMouseDown = (MouseResponder) =>
				{
					OnPrepareDrag (MouseResponder);
				};
				elhook.OnHookMouseClick = (MouseResponder) =>
				{
					OnHookTap (MouseResponder);
				};
			}
		},false);
	}
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
	}
	
	/// <summary>
	/// Skipping sets the same fuse-enabled flag that Blink sets on a win, so both ways of ending
	/// leave the same state.
	/// </summary>
	public override void OnSkip()
	{
		GameState.Set("109_lift_pult_fuze_enabled",true);
		base.OnSkip();
	}
}

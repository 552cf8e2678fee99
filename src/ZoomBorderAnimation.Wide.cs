/*
 * Builds in code the looping animated border for the wide zoom view as a tree of
 * CompositionSequence and item elements. CreateCompositionWINDOWS_896_672 is the root: it stacks
 * the smoke sequence, the 1102x812 frame image and the mechanism sequence, and the mechanism nests
 * the light sequence. Each builder follows the same steps: create a cyclic 1102x812 sequence; add
 * children with falling z; set each child's hot spot, size, position and keyframes, then start its
 * Animator; finally resolve the name-based parenting in parentInfo and play the sequence. Children
 * must be built and attached before ResolveParentInfo runs.
 */
using UnityEngine;
using System.Collections.Generic;

partial class ZoomBorderAnimation :  MonoBehaviour
{
	
	/// <summary>
	/// No explicit values are given, so Round is 0 and so on up to Tool at 4.
	/// </summary>
	enum ZoomType
	{
		Round,
		Wide,
		Tall,
		Portal,
		Tool,
		
	}
		
		
	  
    /// <summary>
    /// Root with a 2-second cycle. The smoke lives across the whole cycle and the mechanism across
    /// its first second. A hotSpot and pos of 551,406 are half of 1102 and 812, so each full-size
    /// child sits centered on the parent.
    /// </summary>
    public CompositionSequence CreateCompositionWINDOWS_896_672()
    {
        CompositionSequence parent = CompositionSequence.Create();
        float duration = 2.0f;
        parent.duration = (duration);
        parent.width = (1102);
        parent.height = (812);
        parent.cyclic = (true);    
        CompositionElement child = null;
        Animator animator = null;
        float nextZindex = -1.0f;
        Dictionary<string, string> parentInfo = new Dictionary<string, string>();
        child = CreateCompositionaniamtion_smoke_896();
        child.name = "aniamtion_smoke_896_7";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        // The next sibling's z drops past this child and everything nested in it. Starting at -1,
        // a child whose GetObjects call returns 3 elements moves the next z to -1 - (3 + 1) = -5,
        // so sibling subtrees never share a z value.
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.hotSpot = new Vector2(551, 406);
		child.pos = new Vector2(551, 406);
        animator = child.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.0f, 2.0f);
        animator.Play();         
        // The frame image itself, made at the full 1102x812 size and layered after the smoke.
        child = CreateCompositionItem("gui/zoom/WINDOWS_896_672", "WINDOWS_896_672_6", parentInfo, 1102, 812);
        child.name = "WINDOWS_896_672_6";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.hotSpot = new Vector2(551, 406);
        child.Resize();
		child.pos = new Vector2(551, 406);
        animator = child.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.0f, 2.0f);
        animator.Play();
        child = CreateCompositionanim_mechanism_wide();
        child.name = "anim_mechanism_5";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.hotSpot = new Vector2(551, 406);
		child.pos = new Vector2(551, 406);
        animator = child.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.0f, 1.0f);
        animator.Play();   
        // Runs once all children are added and before Play. Here parentInfo is empty.
        ResolveParentInfo(parentInfo, parent);
        parent.Play();
        ((CompositionSequence)child).animator.m_lifeTimeDefined = false;
        return parent;
    }
    
    /// <summary>
    /// One-second cyclic mechanism. Each key track starts and ends on the same value (0 and 360
    /// degrees are the same angle), so the loop has no jump at the cycle boundary.
    /// </summary>
    public CompositionSequence CreateCompositionanim_mechanism_wide()
    {
        CompositionSequence parent = CompositionSequence.Create();
        float duration = 1f;
        parent.duration = (duration);
        parent.width = (1102);
        parent.height = (812);
        parent.cyclic = (true);    
        CompositionElement child = null;
        Animator animator = null;
        float nextZindex = -1.0f;
        Dictionary<string, string> parentInfo = new Dictionary<string, string>();
        // Maps child name to parent name: PORHEN_3 hangs on NAKLADKA_2, and VAL_4 hangs on
        // PORHEN_3. Both children are created before their parents, so the links can only be
        // resolved at the end, once every named element exists.
        parentInfo.Add("PORHEN_3", "NAKLADKA_2");
        parentInfo.Add("VAL_4", "PORHEN_3");
        child = CreateCompositionItem("gui/zoom/HESTERNIA_2", "HESTERNIA_2_6", parentInfo, 42, 42);
        child.name = "HESTERNIA_2_6";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.hotSpot = new Vector2(21, 21);
        child.Resize();
		child.pos = new Vector2(1019, 407);
        animator = child.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.0f, 1.0f);
        animator.SetKey(Animator.Trace.Rotation, 0.0f, 0f);
        // Turns a full -360 degrees each second, while HESTERNIA_1 below turns +360: the same rate
        // in opposite directions.
        animator.SetKey(Animator.Trace.Rotation, 1.0f, -360f);
        animator.Play();   
        child = CreateCompositionItem("gui/zoom/HESTERNIA_1", "HESTERNIA_1_5", parentInfo, 52, 52);
        child.name = "HESTERNIA_1_5";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.hotSpot = new Vector2(26, 26);
        child.Resize();
		child.pos = new Vector2(1031, 442);
        animator = child.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.0f, 1.0f);
        animator.SetKey(Animator.Trace.Rotation, 0.0f, 0f);
        animator.SetKey(Animator.Trace.Rotation, 1.0f, 360f);
        animator.Play();
        child = CreateCompositionItem("gui/zoom/VAL", "VAL_4", parentInfo, 20, 76);
        child.name = "VAL_4";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.hotSpot = new Vector2(9.75f, 75.5f);
        child.Resize();
		// pos equals the first and last position key. x stays at 9.75, while y ranges from about
		// 770.9 at 0.683 s to about 794.5 at 0.117 s, a swing of roughly 23.6 units.
		child.pos = new Vector2(9.75f, 787.5f);
        animator = child.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.0f, 1.0f);
        animator.SetKey(Animator.Trace.Position, 0.0f, new Vector2(9.75f, 787.5f));
        animator.SetKey(Animator.Trace.Position, 0.05f, new Vector2(9.75f, 792.523f));
        animator.SetKey(Animator.Trace.Position, 0.117f, new Vector2(9.75f, 794.536f));
        animator.SetKey(Animator.Trace.Position, 0.25f, new Vector2(9.75f, 793.996f));
        animator.SetKey(Animator.Trace.Position, 0.367f, new Vector2(9.75f, 789.27f));
        animator.SetKey(Animator.Trace.Position, 0.5f, new Vector2(9.75f, 778.5f));
        animator.SetKey(Animator.Trace.Position, 0.617f, new Vector2(9.75f, 772.496f));
        animator.SetKey(Animator.Trace.Position, 0.683f, new Vector2(9.75f, 770.949f));
        animator.SetKey(Animator.Trace.Position, 0.75f, new Vector2(9.75f, 771.004f));
        animator.SetKey(Animator.Trace.Position, 0.817f, new Vector2(9.75f, 773.001f));
        animator.SetKey(Animator.Trace.Position, 0.883f, new Vector2(9.75f, 778.99f));
        animator.SetKey(Animator.Trace.Position, 1f, new Vector2(9.75f, 787.5f));
        animator.Play();
        child = CreateCompositionItem("gui/zoom/PORHEN", "PORHEN_3", parentInfo, 20, 52);
        child.name = "PORHEN_3";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.hotSpot = new Vector2(7.5f, 37);
        child.Resize();
		child.pos = new Vector2(35.5f, 790);
        animator = child.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.0f, 1.0f);
        // A small sway: the angles stay between -6.967 and 0.62 degrees and return to 0 at 1.0.
        animator.SetKey(Animator.Trace.Rotation, 0.0f, 0f);
        animator.SetKey(Animator.Trace.Rotation, 0.117f, -0.867f);
        animator.SetKey(Animator.Trace.Rotation, 0.25f, -4f);
        animator.SetKey(Animator.Trace.Rotation, 0.367f, -6.967f);
        animator.SetKey(Animator.Trace.Rotation, 0.5f, -2f);
        animator.SetKey(Animator.Trace.Rotation, 0.617f, -2.947f);
        animator.SetKey(Animator.Trace.Rotation, 0.75f, -0.6f);
        animator.SetKey(Animator.Trace.Rotation, 0.883f, 0.62f);
        animator.SetKey(Animator.Trace.Rotation, 1.0f, 0f);
        animator.Play();
        child = CreateCompositionItem("gui/zoom/NAKLADKA", "NAKLADKA_2", parentInfo, 48, 34);
        child.name = "NAKLADKA_2";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.hotSpot = new Vector2(10.5f, 24.5f);
        child.Resize();
		child.pos = new Vector2(990.5f, 530.5f);
        animator = child.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.0f, 1.0f);
        animator.SetKey(Animator.Trace.Rotation, 0.0f, 0f);
        // Tilts to -12 degrees at mid-cycle, then back to rest.
        animator.SetKey(Animator.Trace.Rotation, 0.5f, -12f);
        animator.SetKey(Animator.Trace.Rotation, 1.0f, 0f);
        animator.Play();      
        child = CreateCompositionlight_wide();
        child.name = "light_1";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.hotSpot = new Vector2(551, 406);
		child.pos = new Vector2(551, 406);
        child.opacity = 3.2339123e-08f;
        animator = child.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.0f, 1.0f);
        // Flicker curve: opacity starts at 0, peaks at 0.66 at 0.451 s and is back at 0 from 0.967
        // s, matching the 0 key that opens the next cycle.
        animator.SetKey(Animator.Trace.Opacity, 0.0f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.17f, 0.36f);
        animator.SetKey(Animator.Trace.Opacity, 0.25f, 0.34f);
        animator.SetKey(Animator.Trace.Opacity, 0.451f, 0.66f);
        animator.SetKey(Animator.Trace.Opacity, 0.57f, 0.464f);
        animator.SetKey(Animator.Trace.Opacity, 0.607f, 0.507f);
        animator.SetKey(Animator.Trace.Opacity, 0.761f, 0.127f);
        animator.SetKey(Animator.Trace.Opacity, 0.812f, 0.239f);
        animator.SetKey(Animator.Trace.Opacity, 0.864f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.915f, 0.049f);
        animator.SetKey(Animator.Trace.Opacity, 0.967f, 0f);
        animator.Play();    
        ResolveParentInfo(parentInfo, parent);
        parent.Play();
        return parent;
    }
    
    /// <summary>
    /// Two copies of the same 40x40 glow image. Their scales shrink them to about 28.5 and 20.5
    /// units across (40 × 0.713, 40 × 0.513). They carry no keyframes, so their flicker comes from
    /// the opacity keys the mechanism puts on this whole sequence.
    /// </summary>
    public CompositionSequence CreateCompositionlight_wide()
    {
        CompositionSequence parent = CompositionSequence.Create();
        float duration = 1f;
        parent.duration = (duration);
        parent.width = (1102);
        parent.height = (812);
        parent.cyclic = (true);    
        CompositionElement child = null;
        Animator animator = null;
        float nextZindex = -1.0f;        
        Dictionary<string, string> parentInfo = new Dictionary<string, string>();
        child = CreateCompositionItem("gui/zoom/ligth_glow_red", "ligth_glow_red_2", parentInfo, 40, 40);
        child.name = "ligth_glow_red_2";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.hotSpot = new Vector2(20, 20);
        child.Resize();
		child.pos = new Vector2(944.75f, 698);
        child.scale = new Vector2(0.713f, 0.713f);
        animator = child.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.0f, 1.0f);
        animator.Play();
        child = CreateCompositionItem("gui/zoom/ligth_glow_red", "ligth_glow_red_1", parentInfo, 40, 40);
        child.name = "ligth_glow_red_1";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.hotSpot = new Vector2(20, 20);
        child.Resize();
		child.pos = new Vector2(981.5f, 678.75f);
        child.scale = new Vector2(0.513f, 0.513f);
        animator = child.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.0f, 1.0f);
        animator.Play();    
        ResolveParentInfo(parentInfo, parent);
        parent.Play();
        return parent;
    }
    
    /// <summary>
    /// Two looping sprite-sheet smokes, each with a frame count that fits its grid. The red smoke
    /// uses all 32 cells of 4 × 8, and the gray smoke uses 39 of the 40 cells of 10 × 4.
    /// </summary>
    public CompositionSequence CreateCompositionaniamtion_smoke_896()
    {
        CompositionSequence parent = CompositionSequence.Create();
        float duration = 2f;
        parent.duration = (duration);
        parent.width = (1102);
        parent.height = (812);
        parent.cyclic = (true);    
        CompositionElement child = null;
        Animator animator = null;
        float nextZindex = -1.0f;
        
        Dictionary<string, string> parentInfo = new Dictionary<string, string>();
        
        child = CreateCompositionItem("gui/zoom/red_smoke_[01-32]", "red_smoke_01_32_2", parentInfo, 147, 18);
        child.name = "red_smoke_01_32_2";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.framesCount = (32);
		child.autoPlayType = ChangeType.StartToEndCycled;
        child.FPS = 24;
		child.colsCount = (4);
		child.rowsCount = (8);
		child.hotSpot = new Vector2(73.5f, 9);
        child.Resize();
		child.pos = new Vector2(778.5f, 40.5f);
        animator = child.gameObject.GetComponent<Animator>();
        // At 24 FPS the 32 frames take 32 / 24 ≈ 1.333 s, exactly the span from 0.667 to 2.0, so
        // one pass of the red smoke fills its window in the 2-second cycle.
        animator.SetLifeTime(0.667f, 2.0f);
        animator.Play();
        
        child = CreateCompositionItem("gui/zoom/gray_smoke_[01-39]", "gray_smoke_01_39_1", parentInfo, 43, 80);
        child.name = "gray_smoke_01_39_1";
        child.transform.parent = parent.transform;
        child.z = nextZindex;
        nextZindex -= child.GetObjects<CompositionElement>(true).Count + 1;    
		child.framesCount = (39);
		child.autoPlayType = ChangeType.StartToEndCycled;
        child.FPS = 24;
		child.colsCount = (10);
		child.rowsCount = (4);
        child.FitToFrame();
		child.hotSpot = new Vector2(12.5f, 1);
        child.Resize();
		child.pos = new Vector2(1063, 558.5f);
		child.angle = 13.308f;
        animator = child.gameObject.GetComponent<Animator>();
        // Likewise, 39 frames at 24 FPS last 1.625 s, which is where this window ends.
        animator.SetLifeTime(0.0f, 1.625f);
        animator.Play();
        // Runs after both smokes are attached. Here parentInfo is empty, as in the light sequence.
        ResolveParentInfo(parentInfo, parent);
        parent.Play();
        return parent;
    }

    
    
}

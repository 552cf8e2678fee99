/*
 * Builds the looping, layered frame animations that the zoom view shows for round, tall and wide
 * windows. Each Show method asks a factory method for a CompositionSequence, hangs it under
 * m_zoom's transform, centers its hot spot, places it at a fixed spot with z = -905 and turns
 * manualUpdate off. Each factory makes a sequence, adds children one at a time with falling z
 * values, gives each child a lifetime and key frames, and starts each one. It then passes its
 * name-pair dictionary to ResolveParentInfo and starts the sequence. Nested sequences (ring
 * mechanism, light, smoke) come from their own factory methods and are added to a parent the same
 * way as image items, minus the Resize call.
 */
using UnityEngine;
using System.Collections.Generic;


/**
 * This class makes the border animation in zoom.
 */

internal partial class ZoomBorderAnimation : MonoBehaviour
{
	// Round window
	// -------------

	void ShowRoundWindowAnimation()
	{
		// A new GameObject is made on every call and stored in m_mediator. Below, it becomes an
		// extra level between the window sequence and its ring mechanism child.
		m_mediator = new GameObject("mediator");
	
		// The returned sequence is already playing, because CreateCompositionWINDOWS_480_480 calls
		// Play before it returns. The steps below reposition a running animation.
		CompositionSequence sequence = CreateCompositionWINDOWS_480_480();
		// Parented under the zoom object's transform. Each call adds another child named
		// window_animation there.
		sequence.transform.parent = m_zoom.gameObject.transform;
		sequence.name = "window_animation";
		// Hot spot at the sequence center. For the 628×522 round sequence this is (314, 261), so
		// pos below places the frame's center, not its corner.
		sequence.hotSpot = new Vector2(sequence.width/2f, sequence.height/2f);
		sequence.pos = new Vector2(1000f, App.ScreenHeight / 2);
		// Called only after both hotSpot and pos are assigned. The tall and wide Show methods keep
		// the same order.
		sequence.CorrectChildPosForHotSpot();
		sequence.z = -905f;
		sequence.manualUpdate = false;

		// The mediator is parented first. When the ring mechanism moves under it, the mechanism
		// stays inside the window sequence's hierarchy, one level deeper.
		m_mediator.transform.parent = sequence.transform;
		// This first lookup moves the ring mechanism under the mediator. The three lookups after
		// it run once the child sits one level below the sequence, and each passes the same true
		// flag.
		sequence.GetChild("anim_ring_mechanism_5", true).transform.parent = m_mediator.transform;
		sequence.GetChild("anim_ring_mechanism_5", true).GetComponent<CompositionSequence>().manualUpdate = false;
		sequence.GetChild("anim_ring_mechanism_5", true).GetComponent<CompositionSequence>().animator.manualUpdate = false;
		// Clears m_lifeTimeDefined on the ring mechanism's animator, which its factory gave
		// SetLifeTime(0, 1), while the window around it runs 1.633 s. CreateAnim does the same to
		// its own mechanism child, inside the factory instead of here.
		sequence.GetChild("anim_ring_mechanism_5", true).GetComponent<CompositionSequence>().animator.m_lifeTimeDefined = false;
	}

	
	/// <summary>
	/// Builds the round window as a 1.633 s looping 628×522 sequence with three children in falling
	/// z order: a gray smoke sprite, the window frame image and the ring mechanism subsequence. It
	/// returns the sequence already playing.
	/// </summary>
	public CompositionSequence CreateCompositionWINDOWS_480_480()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		float duration = 1.633f;
		compositionSequence.duration = duration;
		compositionSequence.width = 628.0f;
		compositionSequence.height = 522.0f;
		compositionSequence.cyclic = true;
		CompositionElement currentComposition = null;
		Animator currentAnimator = null;
		// Z counter for the children. Each child takes the current value, then z drops by that
		// child's CompositionElement count plus one, so each later child gets a strictly lower z
		// than the one before. Example: if the first child reports 1 element, it sits at -1 and
		// the next child starts at -3.
		float z = -1f;
		// Maps one child name to another child name. It is handed to each CreateCompositionItem
		// call and then to ResolveParentInfo once all children exist. This sequence adds no pairs
		// to it.
		Dictionary<string, string> compositionDependency = new Dictionary<string, string>();
	
		//------------------- Composition: gray_smoke_01_39_7 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/gray_smoke_[01-39]", "gray_smoke_01_39_7", compositionDependency, 43, 80);
		currentComposition.name = "gray_smoke_01_39_7";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		// Count + 1 is at least 1, so the step is never zero, even when GetObjects finds nothing.
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		// Sprite sheet with 39 frames on a 10×4 grid, which has 40 cells, so one cell goes unused.
		// At 24 FPS one pass takes 39/24 = 1.625 s, the same span as SetLifeTime(0, 1.625) below.
		currentComposition.framesCount = 39;
		currentComposition.autoPlayType = ChangeType.StartToEndCycled;
		currentComposition.FPS = 24f;
		currentComposition.colsCount = 10;
		currentComposition.rowsCount = 4;
		// FitToFrame runs after the grid is set and before hotSpot and Resize. The 43×80 size
		// passed to CreateCompositionItem is one frame, and the hot spot (21.5, 40) is its center.
		currentComposition.FitToFrame();
		currentComposition.hotSpot = new Vector2(21.5f, 40.0f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(608.0f, 303.0f);
		currentComposition.angle = 13.031f;
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		// The smoke's lifetime ends at 1.625 s, 8 ms before the 1.633 s sequence duration.
		currentAnimator.SetLifeTime(0.000f, 1.625f);
		currentAnimator.Play();

		//------------------- Composition: WINDOWS_480_480_6 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/WINDOWS_480_480", "WINDOWS_480_480_6", compositionDependency, 628, 522);
		currentComposition.name = "WINDOWS_480_480_6";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(314.0f, 261.0f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(314.0f, 261.0f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1.633f);
		currentAnimator.Play();

		//------------------- Composition: anim_ring_mechanism_5 --------------------
		currentComposition = CreateCompositionanim_ring_mechanism();
		currentComposition.name = "anim_ring_mechanism_5";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(314.0f, 261.0f);
		currentComposition.pos = new Vector2(314.0f, 261.0f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		// The mechanism keeps its own 1 s cycle inside a 1.633 s parent. ShowRoundWindowAnimation
		// later clears m_lifeTimeDefined on this animator.
		currentAnimator.SetLifeTime(0.000f, 1.000f);
		currentAnimator.Play();

		// Runs after all children are attached and named, so every name the dictionary could refer
		// to already exists in compositionSequence.
		ResolveParentInfo(compositionDependency, compositionSequence);
		// Each child was started with its own Play above. The sequence itself starts last, after
		// the name pairs are handled.
		compositionSequence.Play();
		return compositionSequence;
	}

	/// <summary>
	/// Builds the 1 s looping ring mechanism for the round window: two counter-rotating images, an
	/// item that moves up and down, two items that rotate out and back, and a blinking light
	/// subsequence. Each key track ends on the value it started with, or on a full 360° turn, so
	/// the cycle repeats without a jump.
	/// </summary>
	public CompositionSequence CreateCompositionanim_ring_mechanism()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		float duration = 1f;
		compositionSequence.duration = duration;
		compositionSequence.width = 628.0f;
		compositionSequence.height = 522.0f;
		compositionSequence.cyclic = true;
		CompositionElement currentComposition = null;
		Animator currentAnimator = null;
		float z = -1f;
		Dictionary<string, string> compositionDependency = new Dictionary<string, string>();
		// The pairs are added before any child is built, and each value names a child created
		// later in this method (NAKLADKA_2 after PORHEN_3, PORHEN_3 after VAL_4). They can only be
		// resolved once all children exist, where ResolveParentInfo runs. Dictionary.Add throws if
		// the same key is added twice.
		compositionDependency.Add("PORHEN_3", "NAKLADKA_2");
		compositionDependency.Add("VAL_4", "PORHEN_3");
	
		//------------------- Composition: HESTERNIA_2_6 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/HESTERNIA_2", "HESTERNIA_2_6", compositionDependency, 42, 42);
		currentComposition.name = "HESTERNIA_2_6";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(21.0f, 21.0f);
		// Image items call Resize after their hot spot is set. Here (21, 21) is the center of the
		// 42×42 image.
		currentComposition.Resize();
		currentComposition.pos = new Vector2(522.0f, 144.0f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1f);
		// One full turn per 1 s cycle. HESTERNIA_1_5 below goes to +360 instead, so the two turn
		// in opposite directions.
		currentAnimator.SetKey(Animator.Trace.Rotation,     0.000f, 0f);
		currentAnimator.SetKey(Animator.Trace.Rotation,     1.000f, -360.000f);
		currentAnimator.Play();

		//------------------- Composition: HESTERNIA_1_5 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/HESTERNIA_1", "HESTERNIA_1_5", compositionDependency, 52, 52);
		currentComposition.name = "HESTERNIA_1_5";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(26.0f, 26.0f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(545.0f, 169.0f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1f);
		currentAnimator.SetKey(Animator.Trace.Rotation,     0.000f, 0f);
		currentAnimator.SetKey(Animator.Trace.Rotation,     1.000f, 360.000f);
		currentAnimator.Play();

		//------------------- Composition: VAL_4 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/VAL", "VAL_4", compositionDependency, 20, 76);
		currentComposition.name = "VAL_4";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		// The hot spot sits at the bottom of the 20×76 image (y 75.5 of 76).
		currentComposition.hotSpot = new Vector2(9.75f, 75.5f);
		currentComposition.Resize();
		// The initial pos matches the first Position key, so nothing jumps when the animator
		// starts.
		currentComposition.pos = new Vector2(9.75f, 503.5f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1f);

		// Only y moves, while x stays at 9.75. y dips slightly to 503.366 at 0.067 s, rises to a
		// peak of 511.5 at 0.5 s (8 units above the start) and returns to 503.5 at 1 s.
		currentAnimator.SetKey(Animator.Trace.Position,     0.000f, new Vector2(9.75f, 503.5f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.067f, new Vector2(9.75f, 503.366f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.100f, new Vector2(9.75f, 503.9f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.300f, new Vector2(9.75f, 509.79f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.400f, new Vector2(9.75f, 511.146f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.500f, new Vector2(9.75f, 511.5f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.600f, new Vector2(9.75f, 511.1f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.667f, new Vector2(9.75f, 510.433f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.733f, new Vector2(9.75f, 506.838f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.833f, new Vector2(9.75f, 503.963f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.900f, new Vector2(9.75f, 503.678f));
		currentAnimator.SetKey(Animator.Trace.Position,     1.000f, new Vector2(9.75f, 503.5f));
		currentAnimator.Play();

		//------------------- Composition: PORHEN_3 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/PORHEN", "PORHEN_3", compositionDependency, 20, 52);
		currentComposition.name = "PORHEN_3";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(7.5f, 37.0f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(35.5f, 500.0f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1.000f);
		// Rotates out to 32° at 0.5 s with shrinking steps (14.876° by 0.133 s, 31.858° by 0.433
		// s). It then drops back quickly (7.334° by 0.7 s) and settles at 0 at 1 s.
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.000f, 0f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.133f, 14.876f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.233f, 24.633f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.300f, 28.675f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.367f, 31.117f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.433f, 31.858f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.500f, 32.0f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.533f, 27.489f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.600f, 19.367f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.700f, 7.334f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.833f, 3.169f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 1.000f, 0.0f);
		currentAnimator.Play();

		//------------------- Composition: NAKLADKA_2 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/NAKLADKA", "NAKLADKA_2", compositionDependency, 48, 34);
		currentComposition.name = "NAKLADKA_2";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(10.5f, 24.5f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(516.5f, 240.0f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1f);
		// Three keys give one swing per cycle: 0°, then -30° at 0.5 s, then 0° at 1 s.
		currentAnimator.SetKey(Animator.Trace.Rotation,     0.000f, 0f);
		currentAnimator.SetKey(Animator.Trace.Rotation,     0.500f, -30.0f);
		currentAnimator.SetKey(Animator.Trace.Rotation,     1.000f, 0f);
		currentAnimator.Play();

		//------------------- Composition: light_1 --------------------
		currentComposition = CreateCompositionlightRound();
		currentComposition.name = "light_1";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(551f, 406f);
		currentComposition.pos = new Vector2(79.5f, 115.5f);
		// The starting opacity is set near zero. The first Opacity key below is 0 at time 0.
		currentComposition.opacity = 3.2339123e-08f;
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1.0f);

		// Flicker: opacity climbs to 0.36 by 0.17 s and peaks at 0.66 at 0.451 s. It then falls in
		// uneven steps to 0 at 0.864 s, blinks up to 0.049, and is back at 0 at 0.967 s. No key is
		// set between 0.967 s and the 1 s lifetime end.
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.000f, 0f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.170f, 0.36f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.250f, 0.34f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.451f, 0.66f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.570f, 0.464f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.607f, 0.507f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.761f, 0.127f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.812f, 0.239f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.864f, 0.0f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.915f, 0.049f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.967f, 0.0f);
		currentAnimator.Play();

		// Handles the two pairs added at the top. All six named children exist by now.
		ResolveParentInfo(compositionDependency, compositionSequence);
		compositionSequence.Play();
		return compositionSequence;
	}

	/// <summary>
	/// Builds a 1 s looping 1102×812 sequence that holds two red glow images near its lower right,
	/// around x 945–982 and y 679–698. None of its children get key frames.
	/// </summary>
	public CompositionSequence CreateCompositionlightRound()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		float duration = 1f;
		compositionSequence.duration = duration;
		compositionSequence.width = 1102.0f;
		compositionSequence.height = 812.0f;
		compositionSequence.cyclic = true;
		CompositionElement currentComposition = null;
		Animator currentAnimator = null;
		float z = -1f;
		Dictionary<string, string> compositionDependency = new Dictionary<string, string>();
	
		//------------------- Composition: ligth_glow_red_2 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/ligth_glow_red", "ligth_glow_red_2", compositionDependency, 40, 40);
		currentComposition.name = "ligth_glow_red_2";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(20f, 20f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(944.75f, 698f);
		// Both glows use the same 40×40 image with hot spot (20, 20), its center. The scales 0.713
		// here and 0.513 below set them apart.
		currentComposition.scale = new Vector2(0.713f, 0.713f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1.000f);
		currentAnimator.Play();

		//------------------- Composition: ligth_glow_red_1 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/ligth_glow_red", "ligth_glow_red_1", compositionDependency, 40, 40);
		currentComposition.name = "ligth_glow_red_1";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(20f, 20f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(981.5f, 678.75f);
		currentComposition.scale = new Vector2(0.513f, 0.513f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1.000f);
		currentAnimator.Play();

		// The dictionary stays empty here, so ResolveParentInfo gets no pairs.
		ResolveParentInfo(compositionDependency, compositionSequence);
		compositionSequence.Play();
		return compositionSequence;
	}


	// Tall window
	// -------------

	void ShowTallWindowAnimation()
	{
		// Unlike the round version, no mediator is made. The mechanism stays a direct child of the
		// sequence.
		CompositionSequence sequence = CreateAnim();
		sequence.transform.parent = m_zoom.gameObject.transform;
		sequence.name = "window_animation";
		// For the 806×872 tall sequence this hot spot is (403, 436).
		sequence.hotSpot = new Vector2(sequence.width/2f, sequence.height/2f);
		sequence.pos = new Vector2(974f, 535f);
		sequence.CorrectChildPosForHotSpot();
		sequence.z = -905f;
		sequence.manualUpdate = false;
	}
	
	/// <summary>
	/// Builds the tall window as a 2 s looping 806×872 sequence: a smoke subsequence, the frame
	/// image and then the mechanism subsequence, in falling z. The mechanism's own 1 s cycle fits
	/// twice into this duration.
	/// </summary>
	public CompositionSequence CreateAnim()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		float duration = 2f;
		compositionSequence.duration = duration;
		compositionSequence.width = 806.0f;
		compositionSequence.height = 872.0f;
		compositionSequence.cyclic = true;
		CompositionElement currentComposition = null;
		Animator currentAnimator = null;
		float z = -1f;
		Dictionary<string, string> compositionDependency = new Dictionary<string, string>();
	
		//------------------- Composition: animation_smoke_600_7 --------------------
		currentComposition = CreateCompositionanimation_smoke_600();
		currentComposition.name = "animation_smoke_600_7";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		// The smoke subsequence has the same 806×872 size. With hot spot and pos both at its
		// center, (403, 436), it lies exactly over the parent.
		currentComposition.hotSpot = new Vector2(403f, 436f);
		currentComposition.pos = new Vector2(403, 436);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 2.000f);
		currentAnimator.Play();

		//------------------- Composition: WINDOWS_600_800_6 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/WINDOWS_600_800", "WINDOWS_600_800_6", compositionDependency, 806, 872);
		currentComposition.name = "WINDOWS_600_800_6";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(403f, 436f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(403f, 436f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 2.000f);
		currentAnimator.Play();

		//------------------- Composition: anim_mechanism_5 --------------------
		currentComposition = CreateCompositionanim_mechanism_tall();
		currentComposition.name = "anim_mechanism_5";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		// The mechanism subsequence is 1102×812. Its center (551, 406) is placed at (256, 479) in
		// this frame's coordinates.
		currentComposition.hotSpot = new Vector2(551f, 406f);
		currentComposition.pos = new Vector2(256f, 479f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1.000f);
		currentAnimator.Play();

		ResolveParentInfo(compositionDependency, compositionSequence);
		// The line after this Play uses currentComposition, which still refers to the last child
		// built: the mechanism from CreateCompositionanim_mechanism_tall. That method returns a
		// CompositionSequence, so the as cast is not null. Adding a child after the mechanism
		// would change which animator that line touches.
		compositionSequence.Play();

		(currentComposition as CompositionSequence).animator.m_lifeTimeDefined = false;

		return compositionSequence;
	}

	/// <summary>
	/// Same parts as CreateCompositionanim_mechanism, but in a 1102×812 sequence, with the parts
	/// placed for the tall frame and smaller swings. PORHEN_3 stays within about -7° to +0.62°,
	/// NAKLADKA_2 swings to -12°, and VAL_4 moves between y 770.949 and 794.536.
	/// </summary>
	public CompositionSequence CreateCompositionanim_mechanism_tall()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		float duration = 1f;
		compositionSequence.duration = duration;
		compositionSequence.width = 1102.0f;
		compositionSequence.height = 812.0f;
		compositionSequence.cyclic = true;
		CompositionElement currentComposition = null;
		Animator currentAnimator = null;
		float z = -1f;
		Dictionary<string, string> compositionDependency = new Dictionary<string, string>();
		// Same two pairs as in the round mechanism. They are added before the named children exist
		// and handled only at the end.
		compositionDependency.Add("PORHEN_3", "NAKLADKA_2");
		compositionDependency.Add("VAL_4", "PORHEN_3");

		//------------------- Composition: HESTERNIA_2_6 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/HESTERNIA_2", "HESTERNIA_2_6", compositionDependency, 42, 42);
		currentComposition.name = "HESTERNIA_2_6";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(21.0f, 21.0f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(1019.0f, 407.0f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1f);
		currentAnimator.SetKey(Animator.Trace.Rotation,     0.000f, 0f);
		currentAnimator.SetKey(Animator.Trace.Rotation,     1.000f, -360.000f);
		currentAnimator.Play();

		//------------------- Composition: HESTERNIA_1_5 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/HESTERNIA_1", "HESTERNIA_1_5", compositionDependency, 52, 52);
		currentComposition.name = "HESTERNIA_1_5";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(26.0f, 26.0f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(1031.0f, 442f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1f);
		currentAnimator.SetKey(Animator.Trace.Rotation,     0.000f, 0f);
		currentAnimator.SetKey(Animator.Trace.Rotation,     1.000f, 360.000f);
		currentAnimator.Play();

		//------------------- Composition: VAL_4 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/VAL", "VAL_4", compositionDependency, 20, 76);
		currentComposition.name = "VAL_4";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(9.75f, 75.5f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(9.75f, 787.5f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1f);

		// x stays at 9.75. y first rises to 794.536 at 0.117 s, falls to 770.949 at 0.683 s, and
		// is back at 787.5 at 1 s.
		currentAnimator.SetKey(Animator.Trace.Position,     0.000f, new Vector2(9.75f, 787.5f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.050f, new Vector2(9.75f, 792.523f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.117f, new Vector2(9.75f, 794.536f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.250f, new Vector2(9.75f, 793.996f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.367f, new Vector2(9.75f, 789.27f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.500f, new Vector2(9.75f, 778.5f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.617f, new Vector2(9.75f, 772.496f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.683f, new Vector2(9.75f, 770.949f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.750f, new Vector2(9.75f, 771.004f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.817f, new Vector2(9.75f, 773.001f));
		currentAnimator.SetKey(Animator.Trace.Position,     0.883f, new Vector2(9.75f, 778.99f));
		currentAnimator.SetKey(Animator.Trace.Position,     1.000f, new Vector2(9.75f, 787.5f));
		currentAnimator.Play();

		//------------------- Composition: PORHEN_3 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/PORHEN", "PORHEN_3", compositionDependency, 20, 52);
		currentComposition.name = "PORHEN_3";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(7.5f, 37.0f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(35.5f, 790.0f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1.000f);
		// Rotation stays mostly negative. It bottoms out at -6.967° at 0.367 s, eases to -2° at
		// 0.5 s, dips again to -2.947°, then crosses to 0.62° at 0.883 s before returning to 0.
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.000f, 0f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.117f, -0.867f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.250f, -4f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.367f, -6.967f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.500f, -2f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.617f, -2.947f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.750f, -0.6f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 0.883f, 0.62f);
		currentAnimator.SetKey(Animator.Trace.Rotation, 1.000f, 0.0f);
		currentAnimator.Play();

		//------------------- Composition: NAKLADKA_2 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/NAKLADKA", "NAKLADKA_2", compositionDependency, 48, 34);
		currentComposition.name = "NAKLADKA_2";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(10.5f, 24.5f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(990.5f, 530.5f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1f);
		currentAnimator.SetKey(Animator.Trace.Rotation,     0.000f, 0f);
		// Same shape as the round version, with a -12° extreme instead of -30°.
		currentAnimator.SetKey(Animator.Trace.Rotation,     0.500f, -12.0f);
		currentAnimator.SetKey(Animator.Trace.Rotation,     1.000f, 0f);
		currentAnimator.Play();

		//------------------- Composition: light_1 --------------------
		currentComposition = CreateCompositionlightTall();
		currentComposition.name = "light_1";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		// Hot spot and pos are both (551, 406), the center of the 1102×812 light subsequence, so
		// it lines up exactly with this 1102×812 mechanism.
		currentComposition.hotSpot = new Vector2(551f, 406f);
		currentComposition.pos = new Vector2(551f, 406f);
		currentComposition.opacity = 3.2339123e-08f;
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1.0f);

		// This opacity track is the same as the round mechanism's light_1 track. The two are
		// written out separately, so changing one leaves the other as it is.
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.000f, 0f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.170f, 0.36f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.250f, 0.34f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.451f, 0.66f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.570f, 0.464f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.607f, 0.507f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.761f, 0.127f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.812f, 0.239f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.864f, 0.0f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.915f, 0.049f);
		currentAnimator.SetKey(Animator.Trace.Opacity,     0.967f, 0.0f);
		currentAnimator.Play();

		ResolveParentInfo(compositionDependency, compositionSequence);
		compositionSequence.Play();
		return compositionSequence;
	}

	/// <summary>
	/// Builds the same two red glows as CreateCompositionlightRound, with the same sizes, positions
	/// and scales. The tall mechanism uses this copy.
	/// </summary>
	public CompositionSequence CreateCompositionlightTall()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		float duration = 1f;
		compositionSequence.duration = duration;
		compositionSequence.width = 1102.0f;
		compositionSequence.height = 812.0f;
		compositionSequence.cyclic = true;
		CompositionElement currentComposition = null;
		Animator currentAnimator = null;
		float z = -1f;
		Dictionary<string, string> compositionDependency = new Dictionary<string, string>();
	
		//------------------- Composition: ligth_glow_red_2 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/ligth_glow_red", "ligth_glow_red_2", compositionDependency, 40, 40);
		currentComposition.name = "ligth_glow_red_2";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(20f, 20f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(944.75f, 698f);
		currentComposition.scale = new Vector2(0.713f, 0.713f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1.000f);
		currentAnimator.Play();

		//------------------- Composition: ligth_glow_red_1 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/ligth_glow_red", "ligth_glow_red_1", compositionDependency, 40, 40);
		currentComposition.name = "ligth_glow_red_1";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		currentComposition.hotSpot = new Vector2(20f, 20f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(981.5f, 678.75f);
		currentComposition.scale = new Vector2(0.513f, 0.513f);
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1.000f);
		currentAnimator.Play();

		ResolveParentInfo(compositionDependency, compositionSequence);
		compositionSequence.Play();
		return compositionSequence;
	}
	
	/// <summary>
	/// Builds the 2 s looping smoke layer for the tall window: a gray smoke sprite near the lower
	/// right and a red smoke sprite near the left edge. Each is a sprite-sheet animation with its
	/// own lifetime inside the 2 s cycle.
	/// </summary>
	public CompositionSequence CreateCompositionanimation_smoke_600()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		float duration = 2f;
		compositionSequence.duration = duration;
		compositionSequence.width = 806.0f;
		compositionSequence.height = 872.0f;
		compositionSequence.cyclic = true;
		CompositionElement currentComposition = null;
		Animator currentAnimator = null;
		float z = -1f;
		Dictionary<string, string> compositionDependency = new Dictionary<string, string>();
	
		//------------------- Composition: gray_smoke_01_39_2 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/gray_smoke_[01-39]", "gray_smoke_01_39_2", compositionDependency, 43, 80);
		currentComposition.name = "gray_smoke_01_39_2";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		// The same 39-frame, 10×4, 24 FPS sheet as the round window's smoke, so one pass lasts
		// 1.625 s, matching the lifetime. Here it sits at (780.5, 666), tilted 5.751°.
		currentComposition.framesCount = 39;
		currentComposition.autoPlayType = ChangeType.StartToEndCycled;
		currentComposition.FPS = 24f;
		currentComposition.colsCount = 10;
		currentComposition.rowsCount = 4;
		currentComposition.FitToFrame();
		currentComposition.hotSpot = new Vector2(21.5f, 40.0f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(780.5f, 666f);
		currentComposition.angle = 5.751f;
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.000f, 1.625f);
		currentAnimator.Play();

		//------------------- Composition: red_smoke_01_32_1 --------------------
		currentComposition = CreateCompositionItem("gui/zoom/red_smoke_[01-32]", "red_smoke_01_32_1", compositionDependency, 147, 18);
		currentComposition.name = "red_smoke_01_32_1";
		currentComposition.transform.parent = compositionSequence.transform;
		currentComposition.z = z;
		z -= currentComposition.GetObjects<CompositionElement>(true).Count + 1;
		// 32 frames on a 4×8 grid fill all 32 cells. At 24 FPS one pass is 32/24 ≈ 1.333 s, the
		// span of the 0.667–2.000 s lifetime set below, so it starts about two thirds of a second
		// into the cycle.
		currentComposition.framesCount = 32;
		currentComposition.autoPlayType = ChangeType.StartToEndCycled;
		currentComposition.FPS = 24f;
		currentComposition.colsCount = 4;
		currentComposition.rowsCount = 8;
		currentComposition.hotSpot = new Vector2(73.5f, 9.0f);
		currentComposition.Resize();
		currentComposition.pos = new Vector2(44f, 610.5f);
		// Rotated -89.741°, close to a quarter turn, so the 147×18 strip runs nearly vertically.
		currentComposition.angle = -89.741f;
		currentAnimator = currentComposition.gameObject.GetComponent<Animator>();
		currentAnimator.SetLifeTime(0.667f, 2.000f);
		currentAnimator.Play();

		ResolveParentInfo(compositionDependency, compositionSequence);
		compositionSequence.Play();
		return compositionSequence;
	}
	

	// Tool window
	// -------------

	void ShowToolWindowAnimation()
	{
	}

	// Wide window
	// -------------
	
	void ShowWideWindowAnimation()
	{
		// The wide window takes the same steps as the round and tall ones: centered hot spot,
		// fixed position (974, 538), child correction, z = -905 and manualUpdate off.
		CompositionSequence sequence = CreateCompositionWINDOWS_896_672();
		sequence.transform.parent = m_zoom.gameObject.transform;
		sequence.name = "window_animation";
		sequence.hotSpot = new Vector2(sequence.width/2f, sequence.height/2f);
		sequence.pos = new Vector2(974f, 538f);
		sequence.CorrectChildPosForHotSpot();
		sequence.z = -905f;
		sequence.manualUpdate = false;
	}

}

/*
 * Builds and starts a looping 4-second animated scene on a 1920 by 1080 canvas, made of 25 layered
 * sprite items, and returns its root. Each block creates one item through CreateCompositionItem,
 * parents it to the root, gives it a depth from a running z counter, sets its pivot, placement and
 * sometimes an additive shader or a sprite-sheet grid, then fills its Animator with rotation,
 * scale or opacity keys and starts it. One dictionary pairing flash3 and flash4 item names with
 * flash7 item names goes into every creation call and, after all items exist, into
 * ResolveParentInfo. Only then is the whole composition played.
 */
using System.Collections.Generic;
using UnityEngine;

internal partial class ZoomBorderAnimation : MonoBehaviour
{
    /// <summary>
    /// portal animation
    /// </summary>
    public CompositionSequence CreateCompositionportal()
    {
        // The sequence made here is the root of the scene: every item below is attached under its
        // transform, and the same object is handed to ResolveParentInfo and returned.
        CompositionSequence composition = CompositionSequence.Create();

        // Only composition.duration reads this local. Every SetLifeTime call and every rotation
        // end key below writes 4f directly, so changing this value alone leaves all item lifetimes
        // and key times where they are.
        float duration = 4f;
        composition.duration = duration;

        // The canvas is 1920 by 1080, so its centre is (960, 540). The ring, glow and portal items
        // further down sit within about 30 pixels of that point, for example (982, 542) and (978,
        // 541).
        composition.width = 1920f;
        composition.height = 1080f;
        // The scene repeats. That is why the keyed tracks below end on the value they start with,
        // so each loop begins in the pose the last one ended in. The krug rings use full turns for
        // the same reason. The exceptions are noted at their blocks.
        composition.cyclic = true;

        // Both locals are reused by every block. Each block assigns them fresh before it touches
        // them, so no item's settings leak into the next. The only state carried from block to
        // block is z.
        CompositionElement compositionItem = null;
        Animator animator = null;
        // Depth starts one step below zero, at -zOffset, and only goes down as items are added.
        // Creation order alone decides stacking: the first item created gets the highest z, and
        // each later item gets a lower one.
        float z = -zOffset;

        // Keys and values are names given to items created later in this method. All of them must
        // be unique, because Dictionary.Add throws ArgumentException on a key that is already
        // present.
        Dictionary<string, string> effectsMap = new Dictionary<string, string>();
        // Each flash7 value is reached from two keys, one flash3 name and one flash4 name, whose
        // numeric suffixes run just before it. Here flash3_5 and flash4_6 both lead to flash7_7.
        // The map goes into every CreateCompositionItem call and then into ResolveParentInfo.
        effectsMap.Add("flash3_5", "flash7_7");
        effectsMap.Add("flash4_6", "flash7_7");

        // Second group: flash3_8 and flash4_9 both map to flash7_10, keeping the pattern of two
        // consecutive suffixes leading to the next one.
        effectsMap.Add("flash3_8", "flash7_10");
        effectsMap.Add("flash4_9", "flash7_10");

        // Third group: flash3_11 and flash4_12 both map to flash7_13.
        effectsMap.Add("flash3_11", "flash7_13");
        effectsMap.Add("flash4_12", "flash7_13");

        // Fourth group: flash3_14 and flash4_15 both map to flash7_16. Four groups give eight keys
        // and four distinct values, and every name here matches an item block below.
        effectsMap.Add("flash3_14", "flash7_16");
        effectsMap.Add("flash4_15", "flash7_16");

        // === START svet_fon_23 ===

        compositionItem = CreateCompositionItem("gui/zoom/svet_fon", "svet_fon_23", effectsMap, 458, 456);
        // The same string was already passed to CreateCompositionItem as its second argument.
        // Assigning it here as well sets the GameObject name, which is also the form in which the
        // names appear as effectsMap entries.
        compositionItem.name = "svet_fon_23";

        // Parenting every item under the composition's transform is what makes the composition the
        // owner of the whole scene. It must happen before ResolveParentInfo runs at the end.
        compositionItem.transform.parent = composition.transform;

        // The item takes the current counter value first, and the counter is lowered afterwards.
        // The first item therefore sits at -zOffset.
        compositionItem.z = z;
        // The drop is (count + 1) * zOffset, where count is what
        // GetObjects<CompositionElement>(true).Count returns for this item. With a count of 0 and
        // zOffset 1, z goes from -1 to -2. With a count of 2 it goes from -1 to -4, leaving room
        // for the nested elements before the next item.
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        // The pivot is half of the 458 by 456 size passed to CreateCompositionItem, 229 = 458 / 2
        // and 228 = 456 / 2, so this glow sits and turns about its centre. The ring, portal and
        // other glow items use the same halving.
        compositionItem.hotSpot = new Vector2(229, 228);
        // Every block in this method calls Resize after setting hotSpot and before setting pos,
        // scale or angle. Keep that order when adding or editing items.
        compositionItem.Resize();

        // Placed at (982, 542), 22 pixels right of and 2 below the canvas centre (960, 540).
        compositionItem.pos = new Vector2(982, 542);

        // GetComponent returns null when no such component is attached, and the next call would
        // then throw NullReferenceException. The item coming out of CreateCompositionItem is
        // therefore expected to already carry this Animator.
        animator = compositionItem.gameObject.GetComponent<Animator>();
        // The lifetime runs from 0 to 4 seconds, the same span as composition.duration. No keys
        // are added, so Play below runs this glow with only its static placement.
        animator.SetLifeTime(0f, 4f);
        animator.Play();
        // === END svet_fon_23 ===

        // === START krug_3_22 ===

        compositionItem = CreateCompositionItem("gui/zoom/krug_3", "krug_3_22", effectsMap, 370, 370);
        // First of three rings that share the same 370 by 370 size and the (185, 185) centre
        // pivot. They differ only in texture, small position offsets and spin speed.
        compositionItem.name = "krug_3_22";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.hotSpot = new Vector2(185, 185);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(978, 541);

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // The rotation track has two keys. It starts at 0 degrees at time 0.
        animator.SetKey(Animator.Trace.Rotation, 0f, 0f);
        // It reaches 360 degrees at 4 seconds, so the ring turns once per loop at 90 degrees per
        // second. Since 360 is a full turn, the end pose equals the start pose and the cyclic loop
        // has no visible jump.
        animator.SetKey(Animator.Trace.Rotation, 4f, 360f);
        animator.Play();
        // === END krug_3_22 ===

        // === START krug_2_21 ===

        compositionItem = CreateCompositionItem("gui/zoom/krug_2", "krug_2_21", effectsMap, 370, 370);
        compositionItem.name = "krug_2_21";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.hotSpot = new Vector2(185, 185);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(980, 542);

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        animator.SetKey(Animator.Trace.Rotation, 0f, 0f);
        // 720 degrees over 4 seconds is two full turns, or 180 degrees per second, twice as fast
        // as krug_3. Ending on a multiple of 360 again keeps the loop seamless.
        animator.SetKey(Animator.Trace.Rotation, 4f, 720f);
        animator.Play();
        // === END krug_2_21 ===

        // === START krug_1_20 ===

        compositionItem = CreateCompositionItem("gui/zoom/krug_1", "krug_1_20", effectsMap, 370, 370);
        compositionItem.name = "krug_1_20";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.hotSpot = new Vector2(185, 185);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(981, 543);

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        animator.SetKey(Animator.Trace.Rotation, 0f, 0f);
        // 1080 degrees over 4 seconds is three full turns, or 270 degrees per second. The three
        // rings therefore spin at a 1:2:3 speed ratio while all returning to 0 degrees together at
        // the loop point.
        animator.SetKey(Animator.Trace.Rotation, 4f, 1080f);
        animator.Play();
        // === END krug_1_20 ===

        // === START Portal_3_19 ===

        compositionItem = CreateCompositionItem("gui/zoom/Portal_3", "Portal_3_19", effectsMap, 476, 470);
        // A static portal image at (976, 537) with a centre pivot, (238, 235) = (476 / 2, 470 /
        // 2). Like svet_fon it gets a lifetime and Play but no keys.
        compositionItem.name = "Portal_3_19";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.hotSpot = new Vector2(238, 235);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(976, 537);

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // Play is called even without any keys, so this item goes through the same start path as
        // the animated ones.
        animator.Play();
        // === END Portal_3_19 ===

        // === START svet_har_18 ===

        compositionItem = CreateCompositionItem("gui/zoom/svet_har", "svet_har_18", effectsMap, 448, 446);
        // Another static glow, 448 by 446 with the centred pivot (224, 223). It is keyed the same
        // way as svet_fon_23: a lifetime only.
        compositionItem.name = "svet_har_18";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.hotSpot = new Vector2(224, 223);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(981, 541);

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        animator.Play();
        // === END svet_har_18 ===

        // === START svet_lampa_17 ===

        compositionItem = CreateCompositionItem("gui/zoom/svet_lampa", "svet_lampa_17", effectsMap, 472, 468);
        // This glow is placed at (952, 514), about 30 pixels up and left of the rings. It is the
        // only non-flash item with an opacity track, which makes it flicker.
        compositionItem.name = "svet_lampa_17";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.hotSpot = new Vector2(236, 234);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(952, 514);

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // 46 is exactly the number of opacity SetKey calls that follow for this item. Keep the
        // reserved count equal to the key count when keys are added or removed.
        animator.Reserve(Animator.Trace.Opacity, 46);
        // Key times increase strictly from 0 to 3.967. The track starts at full opacity 1 and ends
        // at 1 at 3.967, so the wrap back to time 0 meets the same value.
        animator.SetKey(Animator.Trace.Opacity, 0f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.2f, 0.84f);
        animator.SetKey(Animator.Trace.Opacity, 0.3f, 0.879f);
        animator.SetKey(Animator.Trace.Opacity, 0.433f, 0.679f);
        animator.SetKey(Animator.Trace.Opacity, 0.467f, 0.625f);
        animator.SetKey(Animator.Trace.Opacity, 0.5f, 0.588f);
        animator.SetKey(Animator.Trace.Opacity, 0.533f, 0.576f);
        animator.SetKey(Animator.Trace.Opacity, 0.6f, 0.629f);
        animator.SetKey(Animator.Trace.Opacity, 0.667f, 0.591f);
        animator.SetKey(Animator.Trace.Opacity, 0.733f, 0.515f);
        animator.SetKey(Animator.Trace.Opacity, 0.8f, 0.488f);
        animator.SetKey(Animator.Trace.Opacity, 0.867f, 0.56f);
        animator.SetKey(Animator.Trace.Opacity, 0.967f, 0.845f);
        // Second peak of the flicker: full opacity at 1.167 seconds, after a dip to 0.488 at 0.8
        // seconds.
        animator.SetKey(Animator.Trace.Opacity, 1.167f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.3f, 0.893f);
        animator.SetKey(Animator.Trace.Opacity, 1.4f, 0.61f);
        animator.SetKey(Animator.Trace.Opacity, 1.467f, 0.462f);
        animator.SetKey(Animator.Trace.Opacity, 1.533f, 0.418f);
        animator.SetKey(Animator.Trace.Opacity, 1.6f, 0.47f);
        animator.SetKey(Animator.Trace.Opacity, 1.633f, 0.451f);
        animator.SetKey(Animator.Trace.Opacity, 1.667f, 0.402f);
        animator.SetKey(Animator.Trace.Opacity, 1.767f, 0.209f);
        // Deepest point of the flicker: 0.152 at 1.833 seconds, between 0.209 at 1.767 and 0.224
        // at 1.9. Opacity stays between 0.152 and 1 throughout.
        animator.SetKey(Animator.Trace.Opacity, 1.833f, 0.152f);
        animator.SetKey(Animator.Trace.Opacity, 1.9f, 0.224f);
        animator.SetKey(Animator.Trace.Opacity, 1.933f, 0.312f);
        animator.SetKey(Animator.Trace.Opacity, 2.033f, 0.602f);
        animator.SetKey(Animator.Trace.Opacity, 2.133f, 0.734f);
        animator.SetKey(Animator.Trace.Opacity, 2.267f, 0.708f);
        animator.SetKey(Animator.Trace.Opacity, 2.433f, 0.628f);
        animator.SetKey(Animator.Trace.Opacity, 2.6f, 0.913f);
        animator.SetKey(Animator.Trace.Opacity, 2.7f, 0.979f);
        animator.SetKey(Animator.Trace.Opacity, 2.833f, 0.934f);
        animator.SetKey(Animator.Trace.Opacity, 2.933f, 0.99f);
        animator.SetKey(Animator.Trace.Opacity, 3f, 0.872f);
        animator.SetKey(Animator.Trace.Opacity, 3.1f, 0.573f);
        animator.SetKey(Animator.Trace.Opacity, 3.167f, 0.472f);
        animator.SetKey(Animator.Trace.Opacity, 3.2f, 0.482f);
        animator.SetKey(Animator.Trace.Opacity, 3.233f, 0.542f);
        animator.SetKey(Animator.Trace.Opacity, 3.267f, 0.625f);
        animator.SetKey(Animator.Trace.Opacity, 3.333f, 0.688f);
        animator.SetKey(Animator.Trace.Opacity, 3.4f, 0.634f);
        animator.SetKey(Animator.Trace.Opacity, 3.533f, 0.433f);
        animator.SetKey(Animator.Trace.Opacity, 3.567f, 0.443f);
        animator.SetKey(Animator.Trace.Opacity, 3.633f, 0.494f);
        animator.SetKey(Animator.Trace.Opacity, 3.7f, 0.476f);
        // The last key, 1 at 3.967 seconds, restores full opacity just before the 4-second loop
        // point. It matches the first key.
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 1f);
        animator.Play();
        // === END svet_lampa_17 ===

        // === START flash7_16 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash7", "flash7_16", effectsMap, 394, 330);
        // First of four flash7 items. Each is the value in one effectsMap pair and shares the 394
        // by 330 size, the (208, 96.8) pivot, the additive shader and an identical 65-key opacity
        // track. They differ in position, scale, base angle and rotation keys.
        compositionItem.name = "flash7_16";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        // Shader.Find looks the shader up by name and returns null if it is not included in the
        // build. Because this assigns to sharedMaterial, the change applies to the material
        // itself, and so to every renderer that shares it, not just this item.
        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        // Unlike the ring items, the pivot is off-centre: x 208 on a 394-wide image and y 96.8 on
        // a 330-high one. Rotation therefore swings the sprite around that point rather than
        // spinning it in place.
        compositionItem.hotSpot = new Vector2(208f, 96.8f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(781, 593);
        // A uniform 0.45 scale shrinks the 394 by 330 image to about 177 by 149 on screen (394 *
        // 0.45 = 177.3, 330 * 0.45 = 148.5).
        compositionItem.scale = new Vector2(0.45f, 0.45f);
        // The static angle equals the value of the first rotation key at time 0, 0.732. Setting
        // both keeps the item's pose unchanged when keyed playback takes over.
        compositionItem.angle = 0.732f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // 33 is exactly the number of rotation keys that follow. The angle jitters between -15.219
        // and 9.026 degrees around the base.
        animator.Reserve(Animator.Trace.Rotation, 33);
        animator.SetKey(Animator.Trace.Rotation, 0f, 0.732f);
        animator.SetKey(Animator.Trace.Rotation, 0.2f, -5.309f);
        animator.SetKey(Animator.Trace.Rotation, 0.3f, -7.333f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, 3.26f);
        animator.SetKey(Animator.Trace.Rotation, 0.7f, 6.499f);
        animator.SetKey(Animator.Trace.Rotation, 0.767f, 9.026f);
        animator.SetKey(Animator.Trace.Rotation, 0.933f, -6.903f);
        animator.SetKey(Animator.Trace.Rotation, 0.967f, -10.618f);
        animator.SetKey(Animator.Trace.Rotation, 1.033f, -12.715f);
        animator.SetKey(Animator.Trace.Rotation, 1.267f, -0.383f);
        animator.SetKey(Animator.Trace.Rotation, 1.3f, 2.272f);
        animator.SetKey(Animator.Trace.Rotation, 1.367f, 5.386f);
        animator.SetKey(Animator.Trace.Rotation, 1.433f, 1.604f);
        animator.SetKey(Animator.Trace.Rotation, 1.6f, -11.288f);
        animator.SetKey(Animator.Trace.Rotation, 1.667f, -8.781f);
        animator.SetKey(Animator.Trace.Rotation, 1.8f, -0.548f);
        animator.SetKey(Animator.Trace.Rotation, 1.9f, -5.242f);
        animator.SetKey(Animator.Trace.Rotation, 2.167f, -15.219f);
        animator.SetKey(Animator.Trace.Rotation, 2.3f, -10.48f);
        animator.SetKey(Animator.Trace.Rotation, 2.4f, -5.253f);
        animator.SetKey(Animator.Trace.Rotation, 2.633f, -5.081f);
        animator.SetKey(Animator.Trace.Rotation, 2.8f, 3.854f);
        animator.SetKey(Animator.Trace.Rotation, 2.867f, 1.81f);
        animator.SetKey(Animator.Trace.Rotation, 3.233f, -5.833f);
        animator.SetKey(Animator.Trace.Rotation, 3.267f, -3.007f);
        animator.SetKey(Animator.Trace.Rotation, 3.3f, 0.491f);
        animator.SetKey(Animator.Trace.Rotation, 3.4f, 8.272f);
        animator.SetKey(Animator.Trace.Rotation, 3.467f, 4.969f);
        animator.SetKey(Animator.Trace.Rotation, 3.567f, -6.459f);
        animator.SetKey(Animator.Trace.Rotation, 3.733f, -7.368f);
        animator.SetKey(Animator.Trace.Rotation, 3.767f, -5.22f);
        animator.SetKey(Animator.Trace.Rotation, 3.833f, -1.37f);
        // The final rotation key returns to 0.732 at 3.967, the same value as time 0, so the
        // jitter closes on itself when the scene loops.
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 0.732f);
        // 65 is exactly the number of opacity keys that follow. The same 65 time and value pairs
        // are used by flash7_13, flash7_10 and flash7_7.
        animator.Reserve(Animator.Trace.Opacity, 65);
        animator.SetKey(Animator.Trace.Opacity, 0f, 1f);
        // The opacity track mostly switches between 1 and 0 within a few hundredths of a second.
        // Here it goes from fully visible at 0 to gone at 0.1, stays at 0 until 0.167, and is back
        // to 1 at 0.2, which reads as a flicker.
        animator.SetKey(Animator.Trace.Opacity, 0.1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.2f, 1f);
        // The 0.67 values are the only partial levels in the track. Here opacity goes 1 at 0.2,
        // 0.67 at 0.233, then 1 again at 0.3, giving a short dim pulse between full flashes.
        animator.SetKey(Animator.Trace.Opacity, 0.233f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.3f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.567f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.6f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.7f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.833f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.933f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.067f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.133f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.233f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.433f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.467f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.533f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.567f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.7f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.867f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.933f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.033f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.067f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.233f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.267f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.3f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.367f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.5f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.629f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.714f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.757f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.886f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.929f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.014f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.229f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.271f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.314f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.4f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.486f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.529f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.571f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.7f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.786f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.829f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.871f, 0.67f);
        // The track ends at 1 at 3.967 and started at 1 at 0, so the flash is visible across the
        // loop seam.
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 1f);
        animator.Play();
        // === END flash7_16 ===

        // === START flash4_15 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash4", "flash4_15", effectsMap, 363, 209);
        // First of four flash4 items. They share the 363 by 209 size, the (198.5, 32.5) pivot, the
        // same 68-key scale track, and a 43-key opacity track that flash4_6 extends by one key.
        // Their base angle and rotation keys differ. flash4_15 is a key in effectsMap, paired with
        // flash7_16.
        compositionItem.name = "flash4_15";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.hotSpot = new Vector2(198.5f, 32.5f);
        compositionItem.Resize();

        // All four flash4 items sit at about (212, 843). This one is at (211.613, 843.343), and
        // the others at (212.004, 843.805), so their differences come from angle and keyed motion
        // rather than position.
        compositionItem.pos = new Vector2(211.613f, 843.343f);
        compositionItem.angle = 93.04f;
        // Starting fully transparent matches the first opacity key below, 0 at 0.067 seconds, so
        // the item begins hidden.
        compositionItem.opacity = 0f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // 68 is exactly the number of scale keys that follow. Both components are always equal, so
        // the scale is uniform, and a 9-key pattern repeats every 0.533 seconds: 0.31, 1, 0.68,
        // 1.19, 0.6, 1.1, 0.48, 0.66, 1. One opening key, plus 7 repeats (63 keys), plus 4 closing
        // keys gives 68.
        animator.Reserve(Animator.Trace.Scale, 68);
        animator.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.067f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 0.133f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.167f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 0.233f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 0.267f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 0.333f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 0.4f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 0.467f, new Vector2(0.66f, 0.66f));
        // The first repeat of the pattern ends here: scale is back to 1 at 0.533 seconds. Repeats
        // then end at 1.067, 1.6, 2.133, 2.667, 3.2 and 3.733 seconds.
        animator.SetKey(Animator.Trace.Scale, 0.533f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.6f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 0.667f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.7f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 0.767f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 0.8f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 0.867f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 0.933f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 1f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 1.067f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.133f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 1.2f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.233f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 1.3f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 1.333f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 1.4f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 1.467f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 1.533f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 1.6f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.667f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 1.733f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.767f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 1.833f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 1.867f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 1.933f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 2f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 2.067f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 2.133f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.2f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 2.267f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.3f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 2.367f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 2.4f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 2.467f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 2.533f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 2.6f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 2.667f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.733f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 2.8f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.833f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 2.9f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 2.933f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 3f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 3.067f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 3.133f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 3.2f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.267f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 3.333f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.367f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 3.433f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 3.467f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 3.533f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 3.6f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 3.667f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 3.733f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.8f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 3.867f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.9f, new Vector2(0.68f, 0.68f));
        // After the seventh repeat the track is cut short with 0.31, 1, 0.68 and then 1 at 3.967
        // instead of continuing to 1.19. Ending on 1 matches the key at time 0 for the loop.
        animator.SetKey(Animator.Trace.Scale, 3.967f, new Vector2(1f, 1f));
        // 31 is exactly the number of rotation keys that follow. The angle wanders between 77.684
        // and 96.374 degrees and returns to the base 93.04 at 3.967.
        animator.Reserve(Animator.Trace.Rotation, 31);
        animator.SetKey(Animator.Trace.Rotation, 0f, 93.04f);
        animator.SetKey(Animator.Trace.Rotation, 0.133f, 89.549f);
        animator.SetKey(Animator.Trace.Rotation, 0.233f, 92.334f);
        animator.SetKey(Animator.Trace.Rotation, 0.433f, 81.935f);
        animator.SetKey(Animator.Trace.Rotation, 0.5f, 83.105f);
        animator.SetKey(Animator.Trace.Rotation, 0.567f, 87.135f);
        animator.SetKey(Animator.Trace.Rotation, 0.767f, 86.966f);
        animator.SetKey(Animator.Trace.Rotation, 0.933f, 94.249f);
        animator.SetKey(Animator.Trace.Rotation, 1.033f, 90.737f);
        animator.SetKey(Animator.Trace.Rotation, 1.133f, 82.812f);
        animator.SetKey(Animator.Trace.Rotation, 1.3f, 80.236f);
        animator.SetKey(Animator.Trace.Rotation, 1.467f, 90.438f);
        animator.SetKey(Animator.Trace.Rotation, 1.5f, 93.701f);
        animator.SetKey(Animator.Trace.Rotation, 1.567f, 96.374f);
        animator.SetKey(Animator.Trace.Rotation, 1.767f, 83.404f);
        animator.SetKey(Animator.Trace.Rotation, 1.833f, 86.189f);
        animator.SetKey(Animator.Trace.Rotation, 1.9f, 93.373f);
        animator.SetKey(Animator.Trace.Rotation, 1.967f, 95.948f);
        animator.SetKey(Animator.Trace.Rotation, 2.333f, 77.684f);
        animator.SetKey(Animator.Trace.Rotation, 2.433f, 79.8f);
        animator.SetKey(Animator.Trace.Rotation, 2.5f, 83.63f);
        animator.SetKey(Animator.Trace.Rotation, 2.8f, 85.124f);
        animator.SetKey(Animator.Trace.Rotation, 2.867f, 89.408f);
        animator.SetKey(Animator.Trace.Rotation, 2.967f, 93.237f);
        animator.SetKey(Animator.Trace.Rotation, 3.133f, 85.236f);
        animator.SetKey(Animator.Trace.Rotation, 3.333f, 81.615f);
        animator.SetKey(Animator.Trace.Rotation, 3.5f, 90.527f);
        animator.SetKey(Animator.Trace.Rotation, 3.567f, 93.478f);
        animator.SetKey(Animator.Trace.Rotation, 3.867f, 85.378f);
        animator.SetKey(Animator.Trace.Rotation, 3.9f, 88.484f);
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 93.04f);
        animator.Reserve(Animator.Trace.Opacity, 43);
        // The first opacity key is at 0.067, not 0. The static opacity 0 set above is the same
        // value this track opens with.
        animator.SetKey(Animator.Trace.Opacity, 0.067f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.177f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.288f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.344f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.399f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.565f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.676f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.731f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.787f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.898f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.953f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.064f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.175f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.285f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.341f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.396f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.562f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.673f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.729f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.784f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.895f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.95f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.061f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.172f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.283f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.338f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.393f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.56f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.67f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.726f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.781f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.892f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.947f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.114f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.224f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.335f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.391f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.446f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.612f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.723f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.778f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.834f, 0.67f);
        // The track closes at 0 at 3.967, the same value it opens with, so the item is hidden
        // across the loop seam.
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 0f);
        animator.Play();
        // === END flash4_15 ===

        // === START flash3_14 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash3", "flash3_14", effectsMap, 374, 225);
        // First of four flash3 items. They share the 374 by 225 size, the (213, 73.5) pivot and a
        // 70-key opacity track that flash3_5 extends by one key. flash3_14 is a key in effectsMap,
        // paired with flash7_16.
        compositionItem.name = "flash3_14";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.hotSpot = new Vector2(213f, 73.5f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(207.963f, 854.862f);
        compositionItem.angle = 116.646f;
        // Hidden at the start, matching the opening opacity key of 0 at 0.033 seconds.
        compositionItem.opacity = 0f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // 28 is exactly the number of rotation keys that follow. This track starts at 116.646 and
        // ends at 119.092, so unlike most flash items its start and end angles differ by 2.446
        // degrees.
        animator.Reserve(Animator.Trace.Rotation, 28);
        animator.SetKey(Animator.Trace.Rotation, 0f, 116.646f);
        animator.SetKey(Animator.Trace.Rotation, 0.033f, 119.701f);
        animator.SetKey(Animator.Trace.Rotation, 0.067f, 121.988f);
        animator.SetKey(Animator.Trace.Rotation, 0.3f, 119.044f);
        animator.SetKey(Animator.Trace.Rotation, 0.4f, 122.289f);
        animator.SetKey(Animator.Trace.Rotation, 0.467f, 120.668f);
        animator.SetKey(Animator.Trace.Rotation, 0.6f, 115.783f);
        animator.SetKey(Animator.Trace.Rotation, 0.767f, 122.539f);
        animator.SetKey(Animator.Trace.Rotation, 0.967f, 116.351f);
        animator.SetKey(Animator.Trace.Rotation, 1.167f, 123.961f);
        animator.SetKey(Animator.Trace.Rotation, 1.533f, 112.703f);
        animator.SetKey(Animator.Trace.Rotation, 1.633f, 116.493f);
        animator.SetKey(Animator.Trace.Rotation, 1.733f, 123.825f);
        animator.SetKey(Animator.Trace.Rotation, 1.9f, 120.741f);
        animator.SetKey(Animator.Trace.Rotation, 2f, 124.857f);
        animator.SetKey(Animator.Trace.Rotation, 2.067f, 131.906f);
        animator.SetKey(Animator.Trace.Rotation, 2.133f, 134.158f);
        animator.SetKey(Animator.Trace.Rotation, 2.3f, 119.95f);
        animator.SetKey(Animator.Trace.Rotation, 2.467f, 114.237f);
        animator.SetKey(Animator.Trace.Rotation, 2.567f, 111.991f);
        animator.SetKey(Animator.Trace.Rotation, 2.733f, 118.187f);
        animator.SetKey(Animator.Trace.Rotation, 2.933f, 113.677f);
        animator.SetKey(Animator.Trace.Rotation, 3.1f, 122.774f);
        animator.SetKey(Animator.Trace.Rotation, 3.2f, 125.227f);
        animator.SetKey(Animator.Trace.Rotation, 3.433f, 119.107f);
        animator.SetKey(Animator.Trace.Rotation, 3.567f, 115.306f);
        animator.SetKey(Animator.Trace.Rotation, 3.733f, 122.357f);
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 119.092f);
        animator.Reserve(Animator.Trace.Opacity, 70);
        // 70 is exactly the number of opacity keys that follow. The track opens at 0 at 0.033 and
        // first reaches full opacity at 0.1. The same 70 pairs are used by flash3_11 and flash3_8.
        animator.SetKey(Animator.Trace.Opacity, 0.033f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.233f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.267f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.4f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.567f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.667f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.7f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.9f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.967f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.067f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.267f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.3f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.5f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.533f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.567f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.633f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.667f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.733f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.9f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.933f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.967f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.167f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.267f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.367f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.4f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.5f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.6f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.667f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.9f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.967f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.2f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.233f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.267f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 3.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.367f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.5f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.6f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.667f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.733f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.867f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 0f);
        animator.Play();
        // === END flash3_14 ===

        // === START flash7_13 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash7", "flash7_13", effectsMap, 394, 330);
        // Second flash7 item, the value paired with flash3_11 and flash4_12. It has the same
        // shader, pivot and opacity track as flash7_16 but its own placement and rotation.
        compositionItem.name = "flash7_13";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.hotSpot = new Vector2(208f, 96.8f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(1036, 737);
        // Uniform 0.39 scale, smaller than flash7_16's 0.45, so about 154 by 129 on screen (394 *
        // 0.39 = 153.66, 330 * 0.39 = 128.7).
        compositionItem.scale = new Vector2(0.39f, 0.39f);
        // The base angle of 171.826 degrees equals the first rotation key, so this copy of the
        // flash points almost opposite flash7_16's 0.732.
        compositionItem.angle = 171.826f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // 28 is exactly the number of rotation keys that follow. They range from 170.895 to
        // 195.762 degrees and return to 171.826 at 3.967.
        animator.Reserve(Animator.Trace.Rotation, 28);
        animator.SetKey(Animator.Trace.Rotation, 0f, 171.826f);
        animator.SetKey(Animator.Trace.Rotation, 0.167f, 173.241f);
        animator.SetKey(Animator.Trace.Rotation, 0.333f, 183.574f);
        animator.SetKey(Animator.Trace.Rotation, 0.467f, 181.949f);
        animator.SetKey(Animator.Trace.Rotation, 0.567f, 182.71f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, 177.525f);
        animator.SetKey(Animator.Trace.Rotation, 0.767f, 174.282f);
        animator.SetKey(Animator.Trace.Rotation, 0.967f, 183.851f);
        animator.SetKey(Animator.Trace.Rotation, 1.167f, 179.482f);
        animator.SetKey(Animator.Trace.Rotation, 1.6f, 181.34f);
        animator.SetKey(Animator.Trace.Rotation, 1.667f, 175.799f);
        animator.SetKey(Animator.Trace.Rotation, 1.7f, 173.457f);
        animator.SetKey(Animator.Trace.Rotation, 1.767f, 171.595f);
        animator.SetKey(Animator.Trace.Rotation, 1.867f, 178.065f);
        animator.SetKey(Animator.Trace.Rotation, 2.133f, 191.288f);
        animator.SetKey(Animator.Trace.Rotation, 2.233f, 195.762f);
        animator.SetKey(Animator.Trace.Rotation, 2.3f, 193.444f);
        animator.SetKey(Animator.Trace.Rotation, 2.367f, 187.446f);
        animator.SetKey(Animator.Trace.Rotation, 2.6f, 177.553f);
        animator.SetKey(Animator.Trace.Rotation, 2.667f, 173.85f);
        animator.SetKey(Animator.Trace.Rotation, 2.767f, 170.895f);
        animator.SetKey(Animator.Trace.Rotation, 2.933f, 178.623f);
        animator.SetKey(Animator.Trace.Rotation, 3.133f, 171.123f);
        animator.SetKey(Animator.Trace.Rotation, 3.2f, 174.244f);
        animator.SetKey(Animator.Trace.Rotation, 3.3f, 184.793f);
        animator.SetKey(Animator.Trace.Rotation, 3.533f, 191.845f);
        animator.SetKey(Animator.Trace.Rotation, 3.767f, 184.439f);
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 171.826f);
        // 65 opacity keys, the same time and value pairs as flash7_16. Copies of this track must
        // be edited together if the flashes are to stay in sync.
        animator.Reserve(Animator.Trace.Opacity, 65);
        animator.SetKey(Animator.Trace.Opacity, 0f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.233f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.3f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.567f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.6f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.7f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.833f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.933f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.067f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.133f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.233f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.433f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.467f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.533f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.567f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.7f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.867f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.933f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.033f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.067f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.233f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.267f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.3f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.367f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.5f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.629f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.714f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.757f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.886f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.929f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.014f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.229f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.271f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.314f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.4f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.486f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.529f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.571f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.7f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.786f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.829f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.871f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 1f);
        animator.Play();
        // === END flash7_13 ===

        // === START flash4_12 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash4", "flash4_12", effectsMap, 363, 209);
        // Second flash4 item, a key in effectsMap paired with flash7_13. It has the same size,
        // pivot, scale track and opacity track as flash4_15.
        compositionItem.name = "flash4_12";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.hotSpot = new Vector2(198.5f, 32.5f);
        compositionItem.Resize();

        // Same position as flash4_9 and flash4_6, and within a pixel of flash4_15.
        compositionItem.pos = new Vector2(212.004f, 843.805f);
        compositionItem.angle = 76.016f;
        compositionItem.opacity = 0f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        animator.Reserve(Animator.Trace.Scale, 68);
        animator.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.067f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 0.133f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.167f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 0.233f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 0.267f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 0.333f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 0.4f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 0.467f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 0.533f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.6f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 0.667f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.7f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 0.767f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 0.8f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 0.867f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 0.933f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 1f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 1.067f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.133f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 1.2f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.233f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 1.3f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 1.333f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 1.4f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 1.467f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 1.533f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 1.6f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.667f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 1.733f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.767f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 1.833f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 1.867f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 1.933f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 2f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 2.067f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 2.133f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.2f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 2.267f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.3f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 2.367f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 2.4f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 2.467f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 2.533f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 2.6f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 2.667f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.733f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 2.8f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.833f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 2.9f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 2.933f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 3f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 3.067f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 3.133f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 3.2f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.267f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 3.333f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.367f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 3.433f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 3.467f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 3.533f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 3.6f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 3.667f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 3.733f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.8f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 3.867f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.9f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 3.967f, new Vector2(1f, 1f));
        // 32 is exactly the number of rotation keys that follow. They range from 70.505 to 94.34
        // degrees and return to the 76.016 base at 3.967.
        animator.Reserve(Animator.Trace.Rotation, 32);
        animator.SetKey(Animator.Trace.Rotation, 0f, 76.016f);
        animator.SetKey(Animator.Trace.Rotation, 0.233f, 70.505f);
        animator.SetKey(Animator.Trace.Rotation, 0.367f, 78.772f);
        animator.SetKey(Animator.Trace.Rotation, 0.4f, 81.761f);
        animator.SetKey(Animator.Trace.Rotation, 0.433f, 84.365f);
        animator.SetKey(Animator.Trace.Rotation, 0.833f, 74.84f);
        animator.SetKey(Animator.Trace.Rotation, 0.9f, 72.107f);
        animator.SetKey(Animator.Trace.Rotation, 1f, 75.45f);
        animator.SetKey(Animator.Trace.Rotation, 1.1f, 83.584f);
        animator.SetKey(Animator.Trace.Rotation, 1.2f, 86.295f);
        animator.SetKey(Animator.Trace.Rotation, 1.567f, 77.665f);
        animator.SetKey(Animator.Trace.Rotation, 1.667f, 80.792f);
        animator.SetKey(Animator.Trace.Rotation, 1.733f, 83.364f);
        animator.SetKey(Animator.Trace.Rotation, 1.833f, 78.468f);
        animator.SetKey(Animator.Trace.Rotation, 1.933f, 75.28f);
        animator.SetKey(Animator.Trace.Rotation, 2.1f, 89.903f);
        animator.SetKey(Animator.Trace.Rotation, 2.133f, 92.507f);
        animator.SetKey(Animator.Trace.Rotation, 2.2f, 94.34f);
        animator.SetKey(Animator.Trace.Rotation, 2.333f, 89.49f);
        animator.SetKey(Animator.Trace.Rotation, 2.6f, 75.547f);
        animator.SetKey(Animator.Trace.Rotation, 2.667f, 77.068f);
        animator.SetKey(Animator.Trace.Rotation, 2.733f, 80.648f);
        animator.SetKey(Animator.Trace.Rotation, 2.8f, 78.85f);
        animator.SetKey(Animator.Trace.Rotation, 2.867f, 75.371f);
        animator.SetKey(Animator.Trace.Rotation, 2.933f, 73.947f);
        animator.SetKey(Animator.Trace.Rotation, 3.1f, 85.168f);
        animator.SetKey(Animator.Trace.Rotation, 3.167f, 83.775f);
        animator.SetKey(Animator.Trace.Rotation, 3.233f, 79.466f);
        animator.SetKey(Animator.Trace.Rotation, 3.333f, 76.119f);
        animator.SetKey(Animator.Trace.Rotation, 3.567f, 92.408f);
        animator.SetKey(Animator.Trace.Rotation, 3.667f, 91.001f);
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 76.016f);
        // 43 opacity keys, the same pairs as flash4_15. The item starts and ends hidden.
        animator.Reserve(Animator.Trace.Opacity, 43);
        animator.SetKey(Animator.Trace.Opacity, 0.067f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.177f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.288f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.344f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.399f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.565f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.676f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.731f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.787f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.898f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.953f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.064f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.175f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.285f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.341f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.396f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.562f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.673f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.729f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.784f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.895f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.95f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.061f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.172f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.283f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.338f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.393f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.56f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.67f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.726f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.781f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.892f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.947f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.114f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.224f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.335f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.391f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.446f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.612f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.723f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.778f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.834f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 0f);
        animator.Play();
        // === END flash4_12 ===

        // === START flash3_11 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash3", "flash3_11", effectsMap, 374, 225);
        // Second flash3 item, a key in effectsMap paired with flash7_13. It sits at (206.99,
        // 854.799), the same point as flash3_8 and flash3_5.
        compositionItem.name = "flash3_11";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.hotSpot = new Vector2(213f, 73.5f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(206.99f, 854.799f);
        compositionItem.angle = 109.738f;
        compositionItem.opacity = 0f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // 29 is exactly the number of rotation keys that follow. They span 104.097 to 127.389
        // degrees and close back on 109.738, matching time 0.
        animator.Reserve(Animator.Trace.Rotation, 29);
        animator.SetKey(Animator.Trace.Rotation, 0f, 109.738f);
        animator.SetKey(Animator.Trace.Rotation, 0.2f, 112.232f);
        animator.SetKey(Animator.Trace.Rotation, 0.4f, 107.464f);
        animator.SetKey(Animator.Trace.Rotation, 0.567f, 117.494f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, 120.704f);
        animator.SetKey(Animator.Trace.Rotation, 0.933f, 108.656f);
        animator.SetKey(Animator.Trace.Rotation, 1f, 105.112f);
        animator.SetKey(Animator.Trace.Rotation, 1.067f, 104.097f);
        animator.SetKey(Animator.Trace.Rotation, 1.2f, 112.401f);
        animator.SetKey(Animator.Trace.Rotation, 1.267f, 117.079f);
        animator.SetKey(Animator.Trace.Rotation, 1.333f, 118.243f);
        animator.SetKey(Animator.Trace.Rotation, 1.567f, 110.034f);
        animator.SetKey(Animator.Trace.Rotation, 1.733f, 106.842f);
        animator.SetKey(Animator.Trace.Rotation, 1.9f, 113.494f);
        animator.SetKey(Animator.Trace.Rotation, 2.067f, 110.986f);
        animator.SetKey(Animator.Trace.Rotation, 2.3f, 127.389f);
        animator.SetKey(Animator.Trace.Rotation, 2.367f, 124.947f);
        animator.SetKey(Animator.Trace.Rotation, 2.4f, 121.852f);
        animator.SetKey(Animator.Trace.Rotation, 2.5f, 111.431f);
        animator.SetKey(Animator.Trace.Rotation, 2.7f, 106.341f);
        animator.SetKey(Animator.Trace.Rotation, 2.9f, 117.196f);
        animator.SetKey(Animator.Trace.Rotation, 3.1f, 112.065f);
        animator.SetKey(Animator.Trace.Rotation, 3.2f, 118.67f);
        animator.SetKey(Animator.Trace.Rotation, 3.233f, 121.904f);
        animator.SetKey(Animator.Trace.Rotation, 3.3f, 123.645f);
        animator.SetKey(Animator.Trace.Rotation, 3.4f, 118.624f);
        animator.SetKey(Animator.Trace.Rotation, 3.5f, 114.841f);
        animator.SetKey(Animator.Trace.Rotation, 3.567f, 119.183f);
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 109.738f);
        // 70 opacity keys, the same pairs as flash3_14. The item starts and ends at 0.
        animator.Reserve(Animator.Trace.Opacity, 70);
        animator.SetKey(Animator.Trace.Opacity, 0.033f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.233f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.267f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.4f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.567f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.667f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.7f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.9f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.967f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.067f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.267f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.3f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.5f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.533f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.567f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.633f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.667f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.733f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.9f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.933f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.967f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.167f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.267f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.367f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.4f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.5f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.6f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.667f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.9f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.967f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.2f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.233f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.267f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 3.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.367f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.5f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.6f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.667f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.733f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.867f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 0f);
        animator.Play();
        // === END flash3_11 ===

        // === START flash7_10 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash7", "flash7_10", effectsMap, 394, 330);
        // Third flash7 item, the value paired with flash3_8 and flash4_9. It is placed at (1182,
        // 485), right of the rings.
        compositionItem.name = "flash7_10";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.hotSpot = new Vector2(208f, 96.8f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(1182, 485);
        // The negative x component mirrors the sprite horizontally while keeping the 0.39 size of
        // flash7_13. Only flash7_10, flash7_7 and electro_flash_01_12_3 are mirrored.
        compositionItem.scale = new Vector2(-0.39f, 0.39f);
        // The base angle of 265.547 equals the first rotation key. Combined with the mirroring
        // above, the flash ends up on the opposite side from the unmirrored copies.
        compositionItem.angle = 265.547f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // 32 is exactly the number of rotation keys that follow. They range from 264.044 to
        // 289.808 degrees and come back to 265.547 at 3.967.
        animator.Reserve(Animator.Trace.Rotation, 32);
        animator.SetKey(Animator.Trace.Rotation, 0f, 265.547f);
        animator.SetKey(Animator.Trace.Rotation, 0.333f, 272.822f);
        animator.SetKey(Animator.Trace.Rotation, 0.467f, 277.718f);
        animator.SetKey(Animator.Trace.Rotation, 0.567f, 275.07f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, 273.14f);
        animator.SetKey(Animator.Trace.Rotation, 0.867f, 277.841f);
        animator.SetKey(Animator.Trace.Rotation, 1.133f, 269.093f);
        animator.SetKey(Animator.Trace.Rotation, 1.233f, 265.19f);
        animator.SetKey(Animator.Trace.Rotation, 1.3f, 267.255f);
        animator.SetKey(Animator.Trace.Rotation, 1.433f, 275.899f);
        animator.SetKey(Animator.Trace.Rotation, 1.533f, 272.767f);
        animator.SetKey(Animator.Trace.Rotation, 1.6f, 268.847f);
        animator.SetKey(Animator.Trace.Rotation, 1.667f, 267.162f);
        animator.SetKey(Animator.Trace.Rotation, 2.067f, 276.39f);
        animator.SetKey(Animator.Trace.Rotation, 2.2f, 274.318f);
        animator.SetKey(Animator.Trace.Rotation, 2.3f, 278.619f);
        animator.SetKey(Animator.Trace.Rotation, 2.433f, 289.808f);
        animator.SetKey(Animator.Trace.Rotation, 2.5f, 287.542f);
        animator.SetKey(Animator.Trace.Rotation, 2.567f, 279.483f);
        animator.SetKey(Animator.Trace.Rotation, 2.7f, 264.044f);
        animator.SetKey(Animator.Trace.Rotation, 2.833f, 266.765f);
        animator.SetKey(Animator.Trace.Rotation, 2.9f, 270.93f);
        animator.SetKey(Animator.Trace.Rotation, 3f, 278.925f);
        animator.SetKey(Animator.Trace.Rotation, 3.1f, 282.27f);
        animator.SetKey(Animator.Trace.Rotation, 3.267f, 279.608f);
        animator.SetKey(Animator.Trace.Rotation, 3.467f, 286.383f);
        animator.SetKey(Animator.Trace.Rotation, 3.6f, 282.625f);
        animator.SetKey(Animator.Trace.Rotation, 3.667f, 281.49f);
        animator.SetKey(Animator.Trace.Rotation, 3.733f, 283.352f);
        animator.SetKey(Animator.Trace.Rotation, 3.8f, 282.326f);
        animator.SetKey(Animator.Trace.Rotation, 3.867f, 277.767f);
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 265.547f);
        animator.Reserve(Animator.Trace.Opacity, 65);
        animator.SetKey(Animator.Trace.Opacity, 0f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.233f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.3f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.567f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.6f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.7f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.833f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.933f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.067f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.133f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.233f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.433f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.467f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.533f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.567f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.7f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.867f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.933f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.033f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.067f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.233f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.267f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.3f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.367f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.5f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.629f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.714f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.757f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.886f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.929f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.014f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.229f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.271f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.314f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.4f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.486f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.529f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.571f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.7f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.786f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.829f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.871f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 1f);
        animator.Play();
        // === END flash7_10 ===

        // === START flash4_9 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash4", "flash4_9", effectsMap, 363, 209);
        // Third flash4 item, a key in effectsMap paired with flash7_10. It shares position, scale
        // track and opacity track with the other flash4 items.
        compositionItem.name = "flash4_9";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.hotSpot = new Vector2(198.5f, 32.5f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(212.004f, 843.805f);
        // A base angle of 85.062 degrees, between flash4_12's 76.016 and flash4_15's 93.04, fans
        // the four flash4 copies out at different angles from nearly the same point.
        compositionItem.angle = 85.062f;
        compositionItem.opacity = 0f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        animator.Reserve(Animator.Trace.Scale, 68);
        animator.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.067f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 0.133f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.167f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 0.233f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 0.267f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 0.333f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 0.4f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 0.467f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 0.533f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.6f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 0.667f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.7f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 0.767f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 0.8f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 0.867f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 0.933f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 1f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 1.067f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.133f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 1.2f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.233f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 1.3f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 1.333f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 1.4f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 1.467f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 1.533f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 1.6f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.667f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 1.733f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.767f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 1.833f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 1.867f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 1.933f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 2f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 2.067f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 2.133f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.2f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 2.267f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.3f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 2.367f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 2.4f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 2.467f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 2.533f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 2.6f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 2.667f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.733f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 2.8f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.833f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 2.9f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 2.933f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 3f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 3.067f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 3.133f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 3.2f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.267f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 3.333f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.367f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 3.433f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 3.467f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 3.533f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 3.6f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 3.667f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 3.733f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.8f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 3.867f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.9f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 3.967f, new Vector2(1f, 1f));
        // 26 is exactly the number of rotation keys that follow, the fewest of any flash item.
        // They span 68.948 to 92.629 degrees and end on the 85.062 base.
        animator.Reserve(Animator.Trace.Rotation, 26);
        animator.SetKey(Animator.Trace.Rotation, 0f, 85.062f);
        animator.SetKey(Animator.Trace.Rotation, 0.233f, 73.67f);
        animator.SetKey(Animator.Trace.Rotation, 0.3f, 70.536f);
        animator.SetKey(Animator.Trace.Rotation, 0.367f, 68.948f);
        animator.SetKey(Animator.Trace.Rotation, 0.533f, 82.547f);
        animator.SetKey(Animator.Trace.Rotation, 0.6f, 89.081f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, 91.008f);
        animator.SetKey(Animator.Trace.Rotation, 0.867f, 77.734f);
        animator.SetKey(Animator.Trace.Rotation, 1.2f, 82.38f);
        animator.SetKey(Animator.Trace.Rotation, 1.333f, 74.769f);
        animator.SetKey(Animator.Trace.Rotation, 1.433f, 71.768f);
        animator.SetKey(Animator.Trace.Rotation, 1.6f, 80.795f);
        animator.SetKey(Animator.Trace.Rotation, 1.8f, 75f);
        animator.SetKey(Animator.Trace.Rotation, 1.933f, 86.943f);
        animator.SetKey(Animator.Trace.Rotation, 1.967f, 89.626f);
        animator.SetKey(Animator.Trace.Rotation, 2.033f, 91.325f);
        animator.SetKey(Animator.Trace.Rotation, 2.367f, 77.568f);
        animator.SetKey(Animator.Trace.Rotation, 2.467f, 80.94f);
        animator.SetKey(Animator.Trace.Rotation, 2.567f, 90.028f);
        animator.SetKey(Animator.Trace.Rotation, 2.633f, 92.629f);
        animator.SetKey(Animator.Trace.Rotation, 2.733f, 86.956f);
        animator.SetKey(Animator.Trace.Rotation, 2.867f, 75.029f);
        animator.SetKey(Animator.Trace.Rotation, 3.033f, 78.166f);
        animator.SetKey(Animator.Trace.Rotation, 3.2f, 83.686f);
        animator.SetKey(Animator.Trace.Rotation, 3.467f, 83.447f);
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 85.062f);
        animator.Reserve(Animator.Trace.Opacity, 43);
        animator.SetKey(Animator.Trace.Opacity, 0.067f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.177f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.288f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.344f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.399f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.565f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.676f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.731f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.787f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.898f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.953f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.064f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.175f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.285f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.341f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.396f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.562f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.673f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.729f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.784f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.895f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.95f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.061f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.172f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.283f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.338f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.393f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.56f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.67f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.726f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.781f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.892f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.947f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.114f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.224f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.335f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.391f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.446f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.612f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.723f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.778f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.834f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 0f);
        animator.Play();
        // === END flash4_9 ===

        // === START flash3_8 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash3", "flash3_8", effectsMap, 374, 225);
        // Third flash3 item, a key in effectsMap paired with flash7_10. Its base angle of 109.686
        // is within 0.052 degrees of flash3_11's 109.738, so the two differ mainly through their
        // rotation keys.
        compositionItem.name = "flash3_8";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.hotSpot = new Vector2(213f, 73.5f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(206.99f, 854.799f);
        compositionItem.angle = 109.686f;
        compositionItem.opacity = 0f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // 30 is exactly the number of rotation keys that follow. They range from 104.837 to
        // 126.228 degrees and end on the 109.686 base.
        animator.Reserve(Animator.Trace.Rotation, 30);
        animator.SetKey(Animator.Trace.Rotation, 0f, 109.686f);
        animator.SetKey(Animator.Trace.Rotation, 0.1f, 115.541f);
        animator.SetKey(Animator.Trace.Rotation, 0.2f, 117.64f);
        animator.SetKey(Animator.Trace.Rotation, 0.433f, 110f);
        animator.SetKey(Animator.Trace.Rotation, 0.5f, 105.878f);
        animator.SetKey(Animator.Trace.Rotation, 0.567f, 104.837f);
        animator.SetKey(Animator.Trace.Rotation, 0.733f, 120.593f);
        animator.SetKey(Animator.Trace.Rotation, 0.767f, 123.769f);
        animator.SetKey(Animator.Trace.Rotation, 0.833f, 126.228f);
        animator.SetKey(Animator.Trace.Rotation, 0.933f, 120.074f);
        animator.SetKey(Animator.Trace.Rotation, 1.033f, 112.113f);
        animator.SetKey(Animator.Trace.Rotation, 1.4f, 112.628f);
        animator.SetKey(Animator.Trace.Rotation, 1.567f, 104.919f);
        animator.SetKey(Animator.Trace.Rotation, 1.633f, 106.963f);
        animator.SetKey(Animator.Trace.Rotation, 1.767f, 116.089f);
        animator.SetKey(Animator.Trace.Rotation, 1.833f, 114.542f);
        animator.SetKey(Animator.Trace.Rotation, 1.933f, 110.951f);
        animator.SetKey(Animator.Trace.Rotation, 2f, 112.352f);
        animator.SetKey(Animator.Trace.Rotation, 2.067f, 119.039f);
        animator.SetKey(Animator.Trace.Rotation, 2.1f, 122.27f);
        animator.SetKey(Animator.Trace.Rotation, 2.167f, 124.893f);
        animator.SetKey(Animator.Trace.Rotation, 2.267f, 118.707f);
        animator.SetKey(Animator.Trace.Rotation, 2.533f, 104.925f);
        animator.SetKey(Animator.Trace.Rotation, 2.6f, 106.061f);
        animator.SetKey(Animator.Trace.Rotation, 2.667f, 110.607f);
        animator.SetKey(Animator.Trace.Rotation, 2.833f, 121.453f);
        animator.SetKey(Animator.Trace.Rotation, 2.933f, 118.434f);
        animator.SetKey(Animator.Trace.Rotation, 3.033f, 113.601f);
        animator.SetKey(Animator.Trace.Rotation, 3.633f, 109.117f);
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 109.686f);
        animator.Reserve(Animator.Trace.Opacity, 70);
        animator.SetKey(Animator.Trace.Opacity, 0.033f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.233f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.267f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.4f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.567f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.667f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.7f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.9f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.967f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.067f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.267f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.3f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.5f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.533f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.567f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.633f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.667f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.733f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.9f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.933f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.967f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.167f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.267f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.367f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.4f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.5f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.6f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.667f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.9f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.967f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.2f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.233f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.267f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 3.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.367f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.5f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.6f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.667f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.733f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.867f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 0f);
        animator.Play();
        // === END flash3_8 ===

        // === START flash7_7 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash7", "flash7_7", effectsMap, 394, 330);
        // Fourth flash7 item, the value paired with flash3_5 and flash4_6. It is placed at (932,
        // 347), above the rings, and mirrored like flash7_10.
        compositionItem.name = "flash7_7";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.hotSpot = new Vector2(208f, 96.8f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(932, 347);
        compositionItem.scale = new Vector2(-0.39f, 0.39f);
        // The angle is over 360 degrees. 397.961 is the same orientation as 37.961, but every
        // rotation key below stays in the 392 to 408 range, so keeping the raised base avoids a
        // jump across the 360 boundary between keys.
        compositionItem.angle = 397.961f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // 30 is exactly the number of rotation keys that follow. They span 392.979 to 407.875
        // degrees and close on 397.961.
        animator.Reserve(Animator.Trace.Rotation, 30);
        animator.SetKey(Animator.Trace.Rotation, 0f, 397.961f);
        animator.SetKey(Animator.Trace.Rotation, 0.233f, 403.749f);
        animator.SetKey(Animator.Trace.Rotation, 0.4f, 407.102f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, 397.977f);
        animator.SetKey(Animator.Trace.Rotation, 0.7f, 395.599f);
        animator.SetKey(Animator.Trace.Rotation, 0.767f, 393.944f);
        animator.SetKey(Animator.Trace.Rotation, 0.9f, 404.048f);
        animator.SetKey(Animator.Trace.Rotation, 0.933f, 406.532f);
        animator.SetKey(Animator.Trace.Rotation, 1f, 407.875f);
        animator.SetKey(Animator.Trace.Rotation, 1.067f, 405.213f);
        animator.SetKey(Animator.Trace.Rotation, 1.1f, 403.077f);
        animator.SetKey(Animator.Trace.Rotation, 1.133f, 400.983f);
        animator.SetKey(Animator.Trace.Rotation, 1.433f, 407.538f);
        animator.SetKey(Animator.Trace.Rotation, 1.667f, 398.85f);
        animator.SetKey(Animator.Trace.Rotation, 1.7f, 396.412f);
        animator.SetKey(Animator.Trace.Rotation, 1.767f, 394.652f);
        animator.SetKey(Animator.Trace.Rotation, 1.967f, 407.707f);
        animator.SetKey(Animator.Trace.Rotation, 2.067f, 404.338f);
        animator.SetKey(Animator.Trace.Rotation, 2.167f, 399.6f);
        animator.SetKey(Animator.Trace.Rotation, 2.333f, 404.482f);
        animator.SetKey(Animator.Trace.Rotation, 2.633f, 392.979f);
        animator.SetKey(Animator.Trace.Rotation, 2.8f, 397.836f);
        animator.SetKey(Animator.Trace.Rotation, 3.233f, 406.375f);
        animator.SetKey(Animator.Trace.Rotation, 3.3f, 404.379f);
        animator.SetKey(Animator.Trace.Rotation, 3.4f, 397.283f);
        animator.SetKey(Animator.Trace.Rotation, 3.5f, 393.975f);
        animator.SetKey(Animator.Trace.Rotation, 3.6f, 397.804f);
        animator.SetKey(Animator.Trace.Rotation, 3.8f, 393.812f);
        animator.SetKey(Animator.Trace.Rotation, 3.867f, 395.072f);
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 397.961f);
        animator.Reserve(Animator.Trace.Opacity, 65);
        animator.SetKey(Animator.Trace.Opacity, 0f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.233f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.3f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.567f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.6f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.7f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.833f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.933f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.067f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.133f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.233f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.433f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.467f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.533f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.567f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.7f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.867f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.933f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.033f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.067f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.167f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.233f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.267f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.3f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.367f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.4f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.5f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.629f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.714f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.757f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.886f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.929f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.014f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.229f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.271f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.314f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.4f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.486f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.529f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.571f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.7f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.786f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.829f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.871f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 1f);
        animator.Play();
        // === END flash7_7 ===

        // === START flash4_6 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash4", "flash4_6", effectsMap, 363, 209);
        // Fourth flash4 item, a key in effectsMap paired with flash7_7. Scale and position are as
        // in the other flash4 items, but its opacity track has one extra key.
        compositionItem.name = "flash4_6";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.hotSpot = new Vector2(198.5f, 32.5f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(212.004f, 843.805f);
        // The base angle of 75.062 is exactly 10 degrees below flash4_9's 85.062.
        compositionItem.angle = 75.062f;
        compositionItem.opacity = 0f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        animator.Reserve(Animator.Trace.Scale, 68);
        animator.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.067f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 0.133f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.167f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 0.233f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 0.267f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 0.333f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 0.4f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 0.467f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 0.533f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.6f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 0.667f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 0.7f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 0.767f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 0.8f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 0.867f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 0.933f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 1f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 1.067f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.133f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 1.2f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.233f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 1.3f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 1.333f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 1.4f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 1.467f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 1.533f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 1.6f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.667f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 1.733f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 1.767f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 1.833f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 1.867f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 1.933f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 2f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 2.067f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 2.133f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.2f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 2.267f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.3f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 2.367f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 2.4f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 2.467f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 2.533f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 2.6f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 2.667f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.733f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 2.8f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 2.833f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 2.9f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 2.933f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 3f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 3.067f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 3.133f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 3.2f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.267f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 3.333f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.367f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 3.433f, new Vector2(1.19f, 1.19f));
        animator.SetKey(Animator.Trace.Scale, 3.467f, new Vector2(0.6f, 0.6f));
        animator.SetKey(Animator.Trace.Scale, 3.533f, new Vector2(1.1f, 1.1f));
        animator.SetKey(Animator.Trace.Scale, 3.6f, new Vector2(0.48f, 0.48f));
        animator.SetKey(Animator.Trace.Scale, 3.667f, new Vector2(0.66f, 0.66f));
        animator.SetKey(Animator.Trace.Scale, 3.733f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.8f, new Vector2(0.31f, 0.31f));
        animator.SetKey(Animator.Trace.Scale, 3.867f, new Vector2(1f, 1f));
        animator.SetKey(Animator.Trace.Scale, 3.9f, new Vector2(0.68f, 0.68f));
        animator.SetKey(Animator.Trace.Scale, 3.967f, new Vector2(1f, 1f));
        // 30 is exactly the number of rotation keys that follow. They span 70.879 to 91.026
        // degrees and end on 75.062.
        animator.Reserve(Animator.Trace.Rotation, 30);
        animator.SetKey(Animator.Trace.Rotation, 0f, 75.062f);
        animator.SetKey(Animator.Trace.Rotation, 0.1f, 81.603f);
        animator.SetKey(Animator.Trace.Rotation, 0.367f, 82.932f);
        animator.SetKey(Animator.Trace.Rotation, 0.733f, 81.79f);
        animator.SetKey(Animator.Trace.Rotation, 0.833f, 75.225f);
        animator.SetKey(Animator.Trace.Rotation, 0.933f, 70.879f);
        animator.SetKey(Animator.Trace.Rotation, 1.133f, 81.474f);
        animator.SetKey(Animator.Trace.Rotation, 1.267f, 77.245f);
        animator.SetKey(Animator.Trace.Rotation, 1.333f, 76.297f);
        animator.SetKey(Animator.Trace.Rotation, 1.567f, 90.499f);
        animator.SetKey(Animator.Trace.Rotation, 1.733f, 87.721f);
        animator.SetKey(Animator.Trace.Rotation, 1.833f, 79.282f);
        animator.SetKey(Animator.Trace.Rotation, 1.867f, 76.379f);
        animator.SetKey(Animator.Trace.Rotation, 1.933f, 73.936f);
        animator.SetKey(Animator.Trace.Rotation, 2.067f, 84.907f);
        animator.SetKey(Animator.Trace.Rotation, 2.1f, 88.297f);
        animator.SetKey(Animator.Trace.Rotation, 2.167f, 91.026f);
        animator.SetKey(Animator.Trace.Rotation, 2.233f, 88.019f);
        animator.SetKey(Animator.Trace.Rotation, 2.367f, 76.337f);
        animator.SetKey(Animator.Trace.Rotation, 2.533f, 77.499f);
        animator.SetKey(Animator.Trace.Rotation, 2.9f, 78.307f);
        animator.SetKey(Animator.Trace.Rotation, 3.067f, 80.836f);
        animator.SetKey(Animator.Trace.Rotation, 3.233f, 75.731f);
        animator.SetKey(Animator.Trace.Rotation, 3.3f, 76.878f);
        animator.SetKey(Animator.Trace.Rotation, 3.367f, 80.706f);
        animator.SetKey(Animator.Trace.Rotation, 3.433f, 83.362f);
        animator.SetKey(Animator.Trace.Rotation, 3.533f, 78.538f);
        animator.SetKey(Animator.Trace.Rotation, 3.633f, 75.176f);
        animator.SetKey(Animator.Trace.Rotation, 3.9f, 80.247f);
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 75.062f);
        // 44 is exactly the number of opacity keys that follow, one more than the other flash4
        // items. The first 43 keys are the shared ones, and the extra key is near the end.
        animator.Reserve(Animator.Trace.Opacity, 44);
        animator.SetKey(Animator.Trace.Opacity, 0.067f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.177f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.288f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.344f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.399f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.565f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.676f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.731f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.787f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.898f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.953f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.064f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.175f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.285f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.341f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.396f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.562f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.673f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.729f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.784f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.895f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.95f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.061f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.172f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.283f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.338f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.393f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.56f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.67f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.726f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.781f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.892f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.947f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.114f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.224f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.335f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.391f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.446f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.612f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.723f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.778f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.834f, 0.67f);
        // This extra key, full opacity at 3.911, is what the other flash4 tracks lack. This item
        // flashes once more just before closing at 0 at 3.967, while the others fade from 0.67 at
        // 3.834 straight to 0.
        animator.SetKey(Animator.Trace.Opacity, 3.911f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 0f);
        animator.Play();
        // === END flash4_6 ===

        // === START flash3_5 ===

        compositionItem = CreateCompositionItem("gui/zoom/flash3", "flash3_5", effectsMap, 374, 225);
        // Fourth flash3 item, a key in effectsMap paired with flash7_7. Like flash4_6 it carries
        // one extra closing opacity key.
        compositionItem.name = "flash3_5";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.hotSpot = new Vector2(213f, 73.5f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(206.99f, 854.799f);
        compositionItem.angle = 119.266f;
        compositionItem.opacity = 0f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        // 28 is exactly the number of rotation keys that follow. They range from 103.436 to
        // 126.381 degrees and end on the 119.266 base.
        animator.Reserve(Animator.Trace.Rotation, 28);
        animator.SetKey(Animator.Trace.Rotation, 0f, 119.266f);
        animator.SetKey(Animator.Trace.Rotation, 0.067f, 116.416f);
        animator.SetKey(Animator.Trace.Rotation, 0.333f, 122.008f);
        animator.SetKey(Animator.Trace.Rotation, 0.467f, 114.764f);
        animator.SetKey(Animator.Trace.Rotation, 0.5f, 112.117f);
        animator.SetKey(Animator.Trace.Rotation, 0.533f, 110.236f);
        animator.SetKey(Animator.Trace.Rotation, 0.9f, 110.501f);
        animator.SetKey(Animator.Trace.Rotation, 1f, 107.127f);
        animator.SetKey(Animator.Trace.Rotation, 1.067f, 106.07f);
        animator.SetKey(Animator.Trace.Rotation, 1.233f, 116.546f);
        animator.SetKey(Animator.Trace.Rotation, 1.3f, 118.647f);
        animator.SetKey(Animator.Trace.Rotation, 1.433f, 114.189f);
        animator.SetKey(Animator.Trace.Rotation, 1.5f, 113.255f);
        animator.SetKey(Animator.Trace.Rotation, 1.667f, 121.251f);
        animator.SetKey(Animator.Trace.Rotation, 1.767f, 117.443f);
        animator.SetKey(Animator.Trace.Rotation, 1.967f, 109.197f);
        animator.SetKey(Animator.Trace.Rotation, 2.067f, 105.37f);
        animator.SetKey(Animator.Trace.Rotation, 2.167f, 111.022f);
        animator.SetKey(Animator.Trace.Rotation, 2.333f, 126.381f);
        animator.SetKey(Animator.Trace.Rotation, 2.4f, 124.376f);
        animator.SetKey(Animator.Trace.Rotation, 2.433f, 121.688f);
        animator.SetKey(Animator.Trace.Rotation, 2.533f, 113.35f);
        animator.SetKey(Animator.Trace.Rotation, 2.9f, 116.199f);
        animator.SetKey(Animator.Trace.Rotation, 3.4f, 103.436f);
        animator.SetKey(Animator.Trace.Rotation, 3.5f, 106.09f);
        animator.SetKey(Animator.Trace.Rotation, 3.567f, 111.102f);
        animator.SetKey(Animator.Trace.Rotation, 3.767f, 112.149f);
        animator.SetKey(Animator.Trace.Rotation, 3.967f, 119.266f);
        // 71 is exactly the number of opacity keys that follow: the 70 shared flash3 keys plus one
        // added near the end.
        animator.Reserve(Animator.Trace.Opacity, 71);
        animator.SetKey(Animator.Trace.Opacity, 0.033f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.233f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.267f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.4f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.567f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.667f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.7f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 0.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.9f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.967f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.067f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.1f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.2f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.267f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.3f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.5f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.533f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.567f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 1.633f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.667f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.733f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.9f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 1.933f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 1.967f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.1f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.167f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.267f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.333f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.367f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.4f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 2.467f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.5f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.6f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.667f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.767f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.8f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 2.9f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 2.967f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.033f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.133f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.2f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.233f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.267f, 0.67f);
        animator.SetKey(Animator.Trace.Opacity, 3.333f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.367f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.433f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.5f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.6f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.633f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.667f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.733f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.8f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 3.833f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.867f, 1f);
        // The added key puts opacity at 0 at 3.933, so after full opacity at 3.867 this item is
        // already hidden and then holds 0 until 3.967. The others ramp from 1 at 3.867 down to 0
        // at 3.967.
        animator.SetKey(Animator.Trace.Opacity, 3.933f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 3.967f, 0f);
        animator.Play();
        // === END flash3_5 ===

        // === START electro_flash_01_12_4 ===

        compositionItem = CreateCompositionItem("gui/zoom/electro_flash_[01-12]", "electro_flash_01_12_4", effectsMap, 488, 450);
        // First of four animated sprite-sheet items. All four share the texture, sheet layout,
        // frame rate and additive shader, and each is placed near one of the flash7 items. This
        // one at (930, 336) is within about 11 pixels of flash7_7 at (932, 347).
        compositionItem.name = "electro_flash_01_12_4";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        // Same additive shader as the flash items, set through sharedMaterial as above.
        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        // The 12 frames match the grid set below: 4 columns times 3 rows is 12 cells. If one of
        // these values changes, the other two must change with it.
        compositionItem.framesCount = 12;
        // The frames are set to play from start to end and then cycle. Even with no Animator keys,
        // the item keeps animating on its own schedule.
        compositionItem.autoPlayType = ChangeType.StartToEndCycled;
        // At 12 frames per second, the 12 frames take 1 second, so the sheet plays 4 times within
        // each 4-second loop of the composition.
        compositionItem.FPS = 12f;
        // The 488 by 450 texture divided into a 4 by 3 grid gives cells of 122 by 150 (488 / 4 =
        // 122, 450 / 3 = 150).
        compositionItem.colsCount = 4;
        compositionItem.rowsCount = 3;
        // Called after framesCount, FPS, colsCount and rowsCount are set and before hotSpot and
        // Resize, so it works from the final grid values.
        compositionItem.FitToFrame();

        // The pivot (67, 15) lies inside one 122 by 150 cell, towards its top. This only makes
        // sense with the per-cell size, which is why it comes after FitToFrame.
        compositionItem.hotSpot = new Vector2(67f, 15f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(930, 336);
        // A uniform 0.69 scale makes a 122 by 150 cell about 84 by 104 on screen (122 * 0.69 =
        // 84.18, 150 * 0.69 = 103.5).
        compositionItem.scale = new Vector2(0.69f, 0.69f);
        compositionItem.angle = 4.135f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        // The lifetime covers the full loop, but no keys are added. All motion of this item comes
        // from the cycling frames set above.
        animator.SetLifeTime(0f, 4f);
        animator.Play();

        // === END electro_flash_01_12_4 ===

        // === START electro_flash_01_12_3 ===

        compositionItem = CreateCompositionItem("gui/zoom/electro_flash_[01-12]", "electro_flash_01_12_3", effectsMap, 488, 450);
        // Second sprite-sheet item, placed at (1033, 751), within about 14 pixels of flash7_13 at
        // (1036, 737).
        compositionItem.name = "electro_flash_01_12_3";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.framesCount = 12;
        compositionItem.autoPlayType = ChangeType.StartToEndCycled;
        compositionItem.FPS = 12f;
        compositionItem.colsCount = 4;
        compositionItem.rowsCount = 3;
        compositionItem.FitToFrame();

        // The only sprite-sheet item with a different pivot: (59.845, 133.779) is near the bottom
        // of a 122 by 150 cell, not the top.
        compositionItem.hotSpot = new Vector2(59.845f, 133.779f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(1033, 751);
        // A negative x of -0.54 mirrors the frames horizontally. Since 0.54 differs from the y
        // value 0.516, the sprite is also stretched slightly wider than tall.
        compositionItem.scale = new Vector2(-0.54f, 0.516f);
        compositionItem.angle = -2.829f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        animator.Play();

        // === END electro_flash_01_12_3 ===

        // === START electro_flash_01_12_2 ===

        compositionItem = CreateCompositionItem("gui/zoom/electro_flash_[01-12]", "electro_flash_01_12_2", effectsMap, 488, 450);
        // Third sprite-sheet item, placed at (774, 589), within about 8 pixels of flash7_16 at
        // (781, 593).
        compositionItem.name = "electro_flash_01_12_2";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.framesCount = 12;
        compositionItem.autoPlayType = ChangeType.StartToEndCycled;
        compositionItem.FPS = 12f;
        compositionItem.colsCount = 4;
        compositionItem.rowsCount = 3;
        compositionItem.FitToFrame();

        compositionItem.hotSpot = new Vector2(67f, 15f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(774, 589);
        compositionItem.scale = new Vector2(0.513f, 0.526f);
        // An angle of 80.441 degrees with a slightly non-uniform scale of 0.513 by 0.526 turns
        // this sheet almost a quarter turn from electro_flash_01_12_4.
        compositionItem.angle = 80.441f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        animator.Play();

        // === END electro_flash_01_12_2 ===

        // === START electro_flash_01_12_1 ===

        compositionItem = CreateCompositionItem("gui/zoom/electro_flash_[01-12]", "electro_flash_01_12_1", effectsMap, 488, 450);
        // Fourth sprite-sheet item, placed at (1211, 494), about 30 pixels right of flash7_10 at
        // (1182, 485).
        compositionItem.name = "electro_flash_01_12_1";

        compositionItem.transform.parent = composition.transform;

        compositionItem.z = z;
        z -= compositionItem.GetObjects<CompositionElement>(true).Count * zOffset + zOffset;

        compositionItem.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");

        compositionItem.framesCount = 12;
        compositionItem.autoPlayType = ChangeType.StartToEndCycled;
        compositionItem.FPS = 12f;
        compositionItem.colsCount = 4;
        compositionItem.rowsCount = 3;
        compositionItem.FitToFrame();

        compositionItem.hotSpot = new Vector2(67f, 15f);
        compositionItem.Resize();

        compositionItem.pos = new Vector2(1211, 494);
        compositionItem.scale = new Vector2(0.69f, 0.69f);
        // -62.271 is a clockwise-leaning turn, while the 0.69 scale matches electro_flash_01_12_4.
        compositionItem.angle = -62.271f;

        animator = compositionItem.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0f, 4f);
        animator.Play();

        // === END electro_flash_01_12_1 ===

        ResolveParentInfo(effectsMap, composition);
        // ResolveParentInfo is called just before this line. By then every name in effectsMap
        // belongs to an item already created and parented under the composition. The composition
        // is started only after that call, once every item's own Animator has already been started
        // in its block.
        composition.Play();

        // The returned sequence has already been started. The caller receives a running, looping
        // scene rather than one waiting to be played.
        return composition;
    }
}

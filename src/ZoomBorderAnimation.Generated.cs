/*
 * Builds a border window animation for the ZoomScene component on the same GameObject and starts
 * it when Unity calls Start. The animation variant is chosen from the direct base class of that
 * ZoomScene. The portal variant builds a cyclic 1920x1080 sequence holding one "portal_1" element,
 * parents it under the zoom scene and centres it on screen. It then moves "portal_1" under a
 * "mediator" object and lets it update on its own. The factory methods create GameObjects with a
 * manually updated Animator plus a CompositionElement or CompositionSequence, loading textures and
 * warning when a texture is missing.
 */
using UnityEngine;
using System.Collections.Generic;

partial class ZoomBorderAnimation : MonoBehaviour {

    /// <summary>
    /// Depth step between stacked elements; CreateCompositionmain starts at -zOffset and moves each
    /// later element further negative.
    /// </summary>
    protected static float zOffset = 1.0f;
    
    ZoomScene m_zoom;
    GameObject m_mediatorPortal;
    GameObject m_mediator;

    void Start ()
    {
        m_zoom = gameObject.GetComponent<ZoomScene>();
        // Any scene not matched by GetZoomType falls back to ZoomType.Round.
        switch (GetZoomType(m_zoom))
        {
        case ZoomType.Round:  ShowRoundWindowAnimation();  break;
        case ZoomType.Portal: ShowPortalWindowAnimation(); break;
        case ZoomType.Tool:   ShowToolWindowAnimation();   break;
        case ZoomType.Tall:   ShowTallWindowAnimation();   break;
        case ZoomType.Wide:   ShowWideWindowAnimation();   break;
        }
    }
    
    private ZoomType GetZoomType(ZoomScene zoom)
    {
        // Only the immediate base type is compared, so a ZoomSceneWide itself, or a class two
        // levels below it, is classed as Round.
        if (zoom.GetType().BaseType ==  typeof(ZoomSceneWide))   return ZoomType.Wide;
        if (zoom.GetType().BaseType ==  typeof(ZoomSceneTall))   return ZoomType.Tall;
        if (zoom.GetType().BaseType ==  typeof(ZoomScenePortal)) return ZoomType.Portal;
        if (zoom.GetType().BaseType ==  typeof(ZoomSceneTool))   return ZoomType.Tool;
        return ZoomType.Round;
        
    }

    public CompositionElement CreateCompositionItem(string textureFileName, string name, Dictionary<string, string> parentsInfo, int width, int height)
    {
        // ContainsValue searches the values, so a name listed there becomes a sequence rather than
        // a plain element.
        if (parentsInfo.ContainsValue(name))
        {
          return CreateCompositionSequenceWithSprite (textureFileName, width, height);
        }
        else
        {
          return CreateCompositionElement(textureFileName, width, height);
        }
    }
    
    public CompositionElement CreateCompositionElement(string textureFileName, int width, int height)
    {
        return CreateCompositionElement(textureFileName, SubstituteHDTextures.ResourcesLoad(textureFileName), width, height);
    }
    
    public CompositionElement CreateCompositionElement(string textureFileName, Texture texture, int width, int height)
    {
        GameObject compositionGameObject = new GameObject ();
        Animator animator = compositionGameObject.AddComponent<Animator>();
        // Both the Animator and the element start with manual updates, so they do not advance by
        // themselves; the portal path later switches portal_1 to automatic updates.
        animator.manualUpdate = true;
        CompositionElement result = compositionGameObject.AddComponent<CompositionElement>();
        result.manualUpdate = true;
        result.omitColliderAutoCreation = true;
        result.ignoreMouse = true;
        result.width = width;
        result.height = height;
        // Init still runs when the texture is null; the warning below only records which file name
        // failed to load.
        result.Init(Shader.Find("evnodor/Sprites/Normal"), texture);
        if (texture == null)
        {
            Debug.LogWarning("texture not found");
            Debug.LogWarning(textureFileName);
        }
        return result;
    }
    
    public CompositionSequence CreateCompositionSequenceWithSprite(string textureFileName, int width, int height)
    {
        Texture texture =  SubstituteHDTextures.ResourcesLoad(textureFileName);
        
        GameObject compositionObject = new GameObject();
        Animator animatorObject = compositionObject.AddComponent<Animator>();
        animatorObject.manualUpdate = true;
        CompositionSequence result = compositionObject.AddComponent<CompositionSequence>();
        result.manualUpdate = true;
        result.omitColliderAutoCreation = true;
        result.ignoreMouse = true;
        result.Init(Shader.Find("evnodor/Sprites/Normal"), texture);
        result.width = width;
        result.height = height;

        if (texture == null)
        {
            Debug.LogWarning("texture not found");
            Debug.LogWarning(textureFileName);
        }
        return result;
    }
    
    public void ResolveParentInfo(Dictionary<string, string> parentsInfo, CompositionSequence mainSequence)
    {
        mainSequence.ResolveParentInfo(parentsInfo);
    }
    
    private void ShowPortalWindowAnimation()
    {
        // The mediator is created before the sequence so it can be inserted between the sequence
        // and portal_1.
        m_mediatorPortal = new GameObject("mediator");
		CompositionSequence mainIndoorSequence = CreateCompositionmain();
        mainIndoorSequence.transform.parent = m_zoom.gameObject.transform;
        mainIndoorSequence.name = "window_animation";
        // For the 1920x1080 sequence this gives a hot spot of (960, 540), which pos then places at
        // x 940 and half the screen height.
        mainIndoorSequence.hotSpot = new Vector2(mainIndoorSequence.width / 2f, mainIndoorSequence.height / 2f);
        mainIndoorSequence.pos = new Vector2(940, App.ScreenHeight / 2);
        mainIndoorSequence.CorrectChildPosForHotSpot();
        mainIndoorSequence.z = -905f;
        // From here the main sequence advances on its own instead of waiting for manual updates.
        mainIndoorSequence.manualUpdate = false;
        m_mediatorPortal.transform.parent = mainIndoorSequence.transform;
        mainIndoorSequence.GetChild("portal_1", true).transform.parent = m_mediatorPortal.transform;
        mainIndoorSequence.GetChild("portal_1", true).GetComponent<CompositionSequence>().manualUpdate = false;
        mainIndoorSequence.GetChild("portal_1", true).GetComponent<CompositionSequence>().animator.manualUpdate = false;
        // Clears the 0 to 4 second lifetime that CreateCompositionmain set on portal_1's animator.
        mainIndoorSequence.GetChild("portal_1", true).GetComponent<CompositionSequence>().animator.m_lifeTimeDefined = false;
    }
	
			
			public CompositionSequence CreateCompositionmain ()
			{
				CompositionSequence result = CompositionSequence.Create();
				float duration = 4.0f;
				result.duration = duration;
				result.width = 1920f;
				result.height = 1080f;
				// The 4-second sequence loops rather than ending.
				result.cyclic = true;
				
				CompositionElement element = null;
				Animator animator = null;
				
				float z = -ZoomBorderAnimation.zOffset;
				Dictionary<string, string> parentsInfo = new Dictionary<string, string> ();
				{
					element = CreateCompositionportal ();
					element.name = "portal_1";
					element.transform.parent = result.transform;
					element.z = z;
					// z drops by (nested element count + 1) * zOffset, so a count of 3 moves it
					// from -1 to -5 for the next element.
					z -= element.GetObjects<CompositionElement> (true).Count * zOffset + zOffset;
					// Hot spot and position both sit at the centre of the 1920x1080 canvas.
					element.hotSpot = new Vector2 (960, 540);
					element.pos = new Vector2 (960, 540);
					animator = element.gameObject.GetComponent<Animator> ();
					animator.SetLifeTime (0, duration);
					animator.Play ();
				}
				// parentsInfo is still empty here, so no parent links are added.
				ResolveParentInfo (parentsInfo, result);
				
				result.Play ();
				return result;
			}
}

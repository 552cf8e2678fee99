/*
 * Runs an exploration scene: it restores music and scrolling, shows the inventory panel and
 * records the level in the current profile. Two timers run from DoUpdate. Holding a touch nearly
 * still for 1.5 s shows the navigation cursor and raises showHintNavigation. Hovering over a
 * registered zoom for more than 1 s while an inventory tool is active opens that zoom.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestScene : Scene
{
	public event EventHandler showHintNavigation;
	/// <summary>
	/// Largest distance, in screen units, the touch may drift from its start and still count as
	/// holding.
	/// </summary>
	private const float DELTA_BETWEEN_HOLDING_FINGER_POS = 30.0f;

	private TouchScreenHint m_touchHint;
	private float m_timeToHint;
	private List<ActiveZone> m_zonesForNavigation = new List<ActiveZone>();
	
	private bool m_beginHoldFinger;
	private Vector2 m_startHoldingPos = new Vector2();
	
	private MouseResponder m_selectedZoom;
	private float m_timeToZoomOpening;

	private void OnAwake()
	{
		if (AudioSystem.Instance != null && AudioSystem.Instance.currentMusic != null)
		{
			AudioSystem.ContinueMusic();
		}

		SetScrollActive(true, true);
		DestroyScrollIndicators();
	}

	private void AddZoomScreen()
	{
		ZoomedScreen zoom = gameObject.GetComponent<ZoomedScreen>();
		if (zoom == null)
		{
			zoom = gameObject.AddComponent<ZoomedScreen>();
            if (App.isPhone)
                zoom.maxZoomScale = 1.8f;
		}
        // Any zoom change removes the scroll indicators.
        zoom.scaleDidChange += (Vector2 scale) => DestroyScrollIndicators();
	}
	public override void OnLeave()
	{
		base.OnLeave();
	}

	protected virtual void OnShowHintNavigation(EventArgs e)
	{
		if (showHintNavigation != null)
		{
			showHintNavigation(this, e);
		}
	}

	public override void Awake()
	{
		base.Awake();

		OnAwake();
		
		m_touchHint = new TouchScreenHint(this);
	}

	public override void Start()
	{
		base.Start();

        PublisherLib.instance.reporter.LevelStart(name);

        // Tool zoom scenes are not recorded as the profile's last level.
        if (Profiles.current != null && !(this is ZoomSceneTool))
            Profiles.current.lastLevel = name;
		if (Profiles.current != null)
			Profiles.current.Save();
		
		Resources.UnloadUnusedAssets();

		RegisterZoomsForAutoOpening();

		InventoryPanel.Reload(true);
		GenericPanel<InventoryPanel>.Show();
		GenericPanel<HiddenObjectPanel>.Hide();
		GenericPanel<SymbolHOPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();
	}
	
	private void UpdateNavigationZones()
	{
		m_zonesForNavigation = m_touchHint.GetHintableZones();
		foreach (ActiveZone ard in m_zonesForNavigation)
		{
			// Removing the handler first keeps repeated calls from subscribing it twice.
			ard.onMouseEnter -= ShowNavigationHint;
			ard.onMouseEnter += ShowNavigationHint;
		}
	}

	private void ShowNavigationHint(MouseResponder sender)
	{
		// Ignored on the frame the button goes down; the hint shows only while the button stays
		// held as the pointer enters a zone.
		if (Input.GetMouseButtonDown(0))
		{
			return;	
		}
		if (Input.GetMouseButton(0))
		{
			m_touchHint.ShowNavigationHint(sender as ActiveZone);
		}	
	}

	/// <summary>
	/// Only zooms with a "levelID" entry are registered, and full-screen zooms marked "_is_fs_zoom"
	/// are skipped. A zoom is selected only while a tool is active.
	/// </summary>
	private void RegisterZoomsForAutoOpening()
	{
		foreach (ActiveZone az in m_zooms)
		{
			string levelID;
			object res;
			if (az.userInfo.TryGetValue("levelID", out res))
			{
				levelID = res as string;
			}
			else
			{
				continue;
			}

			if (GameState.Has(levelID + "_is_fs_zoom"))
				continue;

			az.onMouseEnter += (sender) =>
			{
				if (GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null)
				{
					m_selectedZoom = sender;
				}
			};
			az.onMouseLeave += (sender) =>
			{
				m_selectedZoom = null;
			};
		}
	}

	private void UpdateZoomOpening(float dt)
	{
		if (m_selectedZoom != null)
		{
			m_timeToZoomOpening += dt;
			// The zoom opens after the pointer has stayed over it for more than 1 s; leaving the
			// zoom resets the timer.
			if (m_timeToZoomOpening > 1.0f)
			{
				OpenZoom(m_selectedZoom);
				m_timeToZoomOpening = 0;
				m_selectedZoom = null;
			}
		}
		else
		{
			m_timeToZoomOpening = 0;
		}
	}
	
	public override void DoUpdate(float timeDelta)
	{
        base.DoUpdate(timeDelta);

		UpdateZoomOpening(timeDelta);

		if (Input.GetMouseButtonDown(0))
		{
			m_beginHoldFinger = true;
			m_startHoldingPos = App.mousePosition;
		}
		
		if (Input.GetMouseButton(0) && m_beginHoldFinger)
		{
			// Moving 30 units or more cancels the hold, and a new press is needed to start timing
			// again.
			if ((App.mousePosition2D - m_startHoldingPos).magnitude < DELTA_BETWEEN_HOLDING_FINGER_POS)
			{
				m_timeToHint += timeDelta;
				if (m_timeToHint > 1.5f)
				{
					m_touchHint.ShowNavigationCursor();
					OnShowHintNavigation(EventArgs.Empty);
					m_timeToHint = 0;
					m_beginHoldFinger = false;
				}
				
			}
			else
			{
				m_timeToHint = 0;
				m_beginHoldFinger = false;
			}         
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			m_timeToHint = 0;
		}
	}
}

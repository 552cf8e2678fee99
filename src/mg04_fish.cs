/*
 * Moves one fish in the bottle minigame: it drifts on random forces with a per-axis speed cap, and
 * pauses that drift while Minigame_04_fishs.IsClick is true, so the scene's push forces act
 * unclamped. Entering the bottle trigger records its index in GameState, which the scene's
 * ValidateLayers later reads. The entrance trigger flies it to the bottle centre and turns it into
 * a hidden kinematic trigger.
 */
using System;
using UnityEngine;

public class mg04_fish : Sprite 
{
	[SerializeField]
	private bool m_isCursor;
	[SerializeField]
	private bool m_isPlay;
	/// <summary>
	/// A fixed fish gets no random forces, from Start, FixedUpdate or the scene's pushes.
	/// </summary>
	[SerializeField]
	private bool m_fixedPosition = true;
	[SerializeField]
	private int m_index;
	/// <summary>
	/// The default is replaced by the scene's bottle trigger position in Minigame_04_fishs.Start.
	/// </summary>
	public Vector3 m_bottle_center = new Vector3(418.6118f, 365.5386f, -3);
	[SerializeField]
	private BoxCollider m_bottleSecurityCollider;
	[SerializeField]
	CompositionSequence m_bigFishAction;
	[SerializeField]
	bool m_isPlayGame;
	
	private const float m_blinkDellay = 0.1f;
	/// <summary>
	/// Per-axis cap, so a velocity of (200, -90) is clamped to (150, -90).
	/// </summary>
	private const float m_speedLimit = 150.0f;
	private const float m_additiv_force = 30.0f;
	
	private bool m_petalOpened;
	
	public bool m_inBotle;
	
	/// <summary>
	/// Called once per fish, with its index, on the first pass through the entrance trigger.
	/// </summary>
	public Action<int> BendPetalBy;
	
	public override void Start()
	{
		base.Start();
		
		// Gives a free, non-cursor fish a random starting kick of up to 350 on each axis.
		if(!m_fixedPosition && !m_isCursor)
		{
			float x = Randomizer.Float(-350,350);
			float y = Randomizer.Float(-350,350);
			rigidbody.AddForce(new Vector2(x,y));
		}
		
	}
	
	public void FixedUpdate ()
	{
		if(Minigame_04_fishs.IsClick)
		{
			
		}
		 else if(!m_isCursor)
			{
				if(!m_inBotle)
				{
					if(!m_fixedPosition)
						rigidbody.AddForce(new Vector2(Randomizer.Float(-120,120),Randomizer.Float(-120,120)));
				}
				else
				{
					if(!m_fixedPosition)
						rigidbody.AddForce(new Vector2(Randomizer.Float(-120,120),Randomizer.Float(-120,120)));
				}
				
				
				// Clamping applies only to non-kinematic fish outside the bottle, and only outside
				// the click window.
				if(!m_inBotle && rigidbody.isKinematic == false)
				{
					if(rigidbody.velocity.x > 0)
					{
						if(rigidbody.velocity.x > m_speedLimit)
							rigidbody.velocity = new Vector2(m_speedLimit,rigidbody.velocity.y);
					}
					if(rigidbody.velocity.x < 0)
					{
						if(rigidbody.velocity.x < -m_speedLimit)
							rigidbody.velocity = new Vector2(-m_speedLimit,rigidbody.velocity.y);
					}
					
					if(rigidbody.velocity.y > 0)
					{
						if(rigidbody.velocity.y > m_speedLimit)
							rigidbody.velocity = new Vector2(rigidbody.velocity.x ,m_speedLimit);
					}
					if(rigidbody.velocity.y < 0)
					{
						if(rigidbody.velocity.y < -m_speedLimit)
							rigidbody.velocity = new Vector2(rigidbody.velocity.x ,-m_speedLimit);
					}
				}
				
			}
		
	}
	
	public bool isCursor
	{
		get
		{
			return m_isCursor;
		}
	}
	
	public int getIndex
	{
		get
		{
			return m_index;
		}
	}
	
	public bool fixedPosition 
	{
		get
		{
			return m_fixedPosition;
		}
		
		set
		{
			m_fixedPosition = value;
			// The rigidbody follows the flag: a fixed fish is kinematic.
			rigidbody.isKinematic = value;
			
			if(value)
			{
			float x = Randomizer.Float(-350,350);
			float y = Randomizer.Float(-350,350);
			rigidbody.AddForce(new Vector2(x,y));
			}
		
		}
	}
	
	
	
	/// <summary>
	/// Runs on every physics step inside the bottle trigger; m_isPlay keeps the flag, animation and
	/// sound to the first step only. Fish made into triggers by OnTriggerEnter no longer pass the
	/// check.
	/// </summary>
	public void OnTriggerStay(Collider trigger)
	{
		if(trigger.name == "BottleTrigger" && !rigidbody.isKinematic && !collider.isTrigger)
		{
			
			m_inBotle = true;
			if (!m_isPlay)
			{
				m_isPlay = true;
				GameState.SetIfNot("04_mg_fish_" + m_index);
				m_bigFishAction.Play();
				
				AudioSystem.PlaySound("04/mg/fish_eat_krab");
				m_bigFishAction.onFinish += finish => {
					
				};
			}
			
			
			Physics.IgnoreCollision(collider, m_bottleSecurityCollider, false);
			
			
			
			
			Debug.Log("triger");
		}
		else if(!rigidbody.isKinematic && !collider.isTrigger)
		{
			
		}
	}
	
	
	public void OnTriggerEnter(Collider trigger)
	{
		
		if(trigger.name == "enterence_trigger")
		{
			
			if(!m_petalOpened && !(BendPetalBy == null))
			{
				BendPetalBy(m_index);
				m_petalOpened = true;
			}
			
			// Flies to the bottle centre over 0.5 s and waits 0.5 s before it hides and becomes a
			// kinematic trigger marked as bottled.
			RunAction(Actions.Sequence.Create
			          (
				
				Actions.MoveTo.Create(0.5f,m_bottle_center),
				Actions.Nop.Create(0.5f),
				Actions.CallFunc.Create( () => 
				{ 
					Hide();
					
					FadeOut();
					
					rigidbody.isKinematic = true;
					collider.isTrigger = true;
					m_inBotle = true;
					
					
					
				})
				
				
				
			)
			          );
			
			
		}
		
	}
	
	public void OnTriggerExit(Collider trigger)
	{
		if(trigger.name == "BottleTrigger")
		{
			
		}
	}
	
	/// <summary>
	/// Bottled fish keep their kinematic state; only free fish are frozen and unfrozen.
	/// </summary>
	public override void OnFreeze()
	{
		if(!m_inBotle)
			rigidbody.isKinematic = true;
		
		base.OnFreeze ();
	}
	
	public override void OnUnFreeze()
	{
		if(!m_inBotle)
			rigidbody.isKinematic = false;
		
		base.OnUnFreeze ();
	}
	
	
}

/*
 * Runs the tower-door lock puzzle. Applying the pneumokey inserts it and shows the dial, the arrow
 * and three click zones. The down and up zones step the arrow through a fixed list of angles, and
 * the key button checks the arrow position against the next digit of a three-digit code. Each
 * correct digit lights a green lamp, and any wrong one clears the progress. On the third correct
 * digit the code sets the tower-open state flag and clears the mini-quest flag, then disables the
 * zoom after a one-second delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scene_102_zoom_tower_door : ZoomSceneTall
{
	[SerializeField] private ActiveZone	m_zoneUsePneumokey;
	[SerializeField] private ActiveZone	m_zonePressDown;
	[SerializeField] private ActiveZone	m_zonePressUp;
	[SerializeField] private ActiveZone	m_zoneKeyButton;

	[SerializeField] private Sprite									m_key17;
	/// <summary>
	/// ProceedDigit and ResetPassword index lamps 0 to 2, so this list must hold at least three
	/// entries.
	/// </summary>
	[SerializeField] private List< Sprite >							m_greenLamps;
	[SerializeField] private Sprite									m_red1;
	[SerializeField] private Sprite									m_red2;
	[SerializeField] private Sprite									m_red3;
	[SerializeField] private Sprite									m_layerArrow;
	[SerializeField] private Sprite									m_layerCiferblat;

	[SerializeField] private CompositionSequence					m_nagatieVniz5;
	[SerializeField] private CompositionSequence					m_nagatieVverh3;
	[SerializeField] private CompositionSequence					m_otgatieVniz6;
	[SerializeField] private CompositionSequence					m_otgatieVverh4;
	[SerializeField] private CompositionSequence					m_par1;
	[SerializeField] private CompositionSequence					m_vstavluaetsyaVZamok8;

	public const string												GS_105_TOWER_OPEN		= "102_tower_open";

	public override void Awake()
	{
		base.Awake();

		Debug.Log( "start102_zoom_tower_door" );

		m_zonePressDown.Hide();
		m_zonePressUp.Hide();
		m_zoneKeyButton.Hide();
		m_layerCiferblat.Hide();
		m_layerArrow.Hide();

		m_key17.Hide();

		m_nagatieVniz5.StopAndHide();
		m_nagatieVverh3.StopAndHide();
		m_otgatieVniz6.StopAndHide();
		m_otgatieVverh4.StopAndHide();
		m_par1.StopAndHide();
		// The insertion sequence is stopped but not hidden, unlike the other sequences, so it
		// stays visible until the key is applied.
		m_vstavluaetsyaVZamok8.Stop();

		foreach( var lamp in m_greenLamps )
		{
			lamp.Hide();
		}
	}

	public override void Start()
	{
		base.Start();

		// This flag starts false on every Start and becomes true only once the key is in place. It
		// is registered with the hint system under the key button's name.
		GameState.Set( "mq_102_zoom_tower_door_need_to_unlock", false );
		GlobalHint.RegisterMiniQuestInfo( base.name, m_zoneKeyButton.name, "mq_102_zoom_tower_door_need_to_unlock" );

		ShowTipOnClick( m_zoneUsePneumokey, "102_tower_door_need_pneumokey" );
		AddApplyToolTask( "103_pneumokey", m_zoneUsePneumokey, ( task ) =>
		{
			m_zoneUsePneumokey.Hide();

			// When task.complete is already true, the animation is skipped and the same end state
			// is applied at once.
			if( !task.complete )
			{
				m_vstavluaetsyaVZamok8.Play();
				AudioSystem.PlaySound( "102/102_comressor_key_install" );
				m_vstavluaetsyaVZamok8.onFinish += ( fin ) =>
				{
					m_vstavluaetsyaVZamok8.StopAndHide();
					m_key17.Show();
					m_layerCiferblat.Show();
					m_layerArrow.Show();

					m_zonePressDown.Show();
					m_zonePressUp.Show();
					m_zoneKeyButton.Show();

					m_nagatieVniz5.Show();
					m_nagatieVverh3.Show();

					GameState.Set( "mq_102_zoom_tower_door_need_to_unlock", true );	
				};
			}
			else
			{
				m_vstavluaetsyaVZamok8.StopAndHide();
				m_key17.Show();
				m_layerCiferblat.Show();
				m_layerArrow.Show();

				m_zonePressDown.Show();
				m_zonePressUp.Show();
				m_zoneKeyButton.Show();

				m_nagatieVniz5.Show();
				m_nagatieVverh3.Show();

				GameState.Set( "mq_102_zoom_tower_door_need_to_unlock", true );	
			}
		});

		m_zonePressDown.onMouseClick += ( MouseResponder click ) => 
		{
			m_nagatieVniz5.Play();
			AudioSystem.PlaySound( "102/102_comressor_key_pressure_down" );
			// onFinish is assigned rather than added, so repeated clicks replace the chain instead
			// of stacking handlers. After the release sequence ends, the press sequence is rewound
			// and shown again so the next click can replay it.
			m_nagatieVniz5.onFinish = ( finish ) =>
			{
				m_nagatieVniz5.StopAndHide();
				m_otgatieVniz6.ShowAndPlay();
				m_otgatieVniz6.onFinish = ( finishUnpress ) =>
				{
					m_otgatieVniz6.StopAndHide();
					m_nagatieVniz5.Rewind( false );
					m_nagatieVniz5.Show();
				};
			};

			// Index 0 (95°) is the lower limit, so pressing down there only plays the animation.
			if( arrowIndex > 0 )
			{
				arrowIndex--;
				m_layerArrow.Rotate( arrowAngles[ arrowIndex ], 0.8f );
			}
		};

		m_zonePressUp.onMouseClick += ( MouseResponder click ) => 
		{
			m_nagatieVverh3.Play();
			AudioSystem.PlaySound( "102/102_comressor_key_pressure_up" );
			m_nagatieVverh3.onFinish = ( finish ) =>
			{
				m_nagatieVverh3.StopAndHide();
				m_otgatieVverh4.ShowAndPlay();
				m_otgatieVverh4.onFinish = ( finishUnpress ) =>
				{
					m_otgatieVverh4.StopAndHide();
					m_nagatieVverh3.Rewind( false );
					m_nagatieVverh3.Show();
				};
			};

			// Index 6 (-175°) is the upper limit.
			if( arrowIndex < arrowAngles.Length - 1 )
			{
				arrowIndex++;
				m_layerArrow.Rotate( arrowAngles[ arrowIndex ], 0.8f );
			}
		};

		m_zoneKeyButton.onMouseClick += ( MouseResponder click ) => 
		{
			ProceedDigit();
		};
	}

	/// <summary>
	/// These are the arrow rotations in degrees, selected by arrowIndex. The arrow starts at index
	/// 2 (0°).
	/// </summary>
	private float[] arrowAngles = { 95.0f, 45.0f, 0.0f, -42.0f, -88.0f, -133.0f, -175.0f };
	int arrowIndex = 2;
	int passwordIndex = 0;
	/// <summary>
	/// The code compares arrow indices, not angles: 6, 2, 5 mean -175°, 0° and -133°. From the
	/// start at index 2, that is four up presses then the key, four down presses then the key, and
	/// three up presses then the key.
	/// </summary>
	int[] password = { 6, 2, 5 };
	void ProceedDigit()
	{
		if( arrowIndex == password[ passwordIndex ] )
		{
			// Digits 0 and 1 light their lamp and advance the index. Index 2 is the last digit and
			// opens the door.
			if( passwordIndex < 2 )
			{
				// The suffix is passwordIndex + 1, giving the sounds green_1 and green_2.
				AudioSystem.PlaySound( "102/102_comressor_green_" + ( passwordIndex + 1 ) );
				
				m_greenLamps[ passwordIndex ].Show();
				passwordIndex++;
			}
			else
			{
				AudioSystem.PlaySound( "102/102_comressor_correctly_open" );
				
				m_greenLamps[ passwordIndex ].Show();

				StartCoroutine( BlinkWin() );
				GameState.SetIfNot( GS_105_TOWER_OPEN );
				GameState.Set( "mq_102_zoom_tower_door_need_to_unlock", false );
				// Disable waits 1 s. The this != null test relies on Unity's destroyed-object
				// comparison, so the timer does nothing if the scene is already gone.
				AddTimer( 1.0f, ( timer ) => { 
					if( this != null )
					{
						Disable();
					}
				} );
			}
		}
		else
		{
			ResetPassword();
		}
	}

	private IEnumerator BlinkWin()
	{
		// Each lamp goes dark for 0.25 s in turn. With three lamps this takes 0.75 s, which is
		// inside the 1 s before Disable.
		foreach( var lamp in m_greenLamps )
		{
			lamp.Hide();

			yield return new WaitForSeconds( 0.25f );

			lamp.Show();
		}
	}
	
	private void ResetPassword()
	{
		AudioSystem.PlaySound( "102/102_comressor_key_wrong" );

		// All lamps flash on only when fewer than two digits were lit. After a wrong third digit,
		// the two lit lamps stay on until the timer hides everything.
		if( passwordIndex < 2 )
		{
			foreach( var lamp in m_greenLamps )
			{
				lamp.Show();	
			}
		}
		
		AddTimer( 0.3f, ( timer ) => 
		{
			foreach( var lamp in m_greenLamps )
			{
				lamp.Hide();	
			}
		} );
		
		// The index resets at once, while the lamps go dark only 0.3 s later.
		passwordIndex = 0;
	}
	
	public override void OnLeave()
	{
		base.OnLeave();
	}
	
	public override void ValidateLayers()
	{
		base.ValidateLayers();
	}
}

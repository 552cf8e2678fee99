/*
 * Runs the main menu. Awake wires each button to a handler. Start plays music and the intro
 * animation, decides whether to show a Chartboost interstitial, logs first-visit Flurry events,
 * hides in-game panels, tries Google Play sign-in and starts in-app billing for unpaid freemium
 * builds. When the intro animation finishes, corrupt profiles are reported one dialog at a time,
 * and then a new-profile dialog appears if no profile is current. Button handlers route to other
 * screens, levels or dialogs, many of them gated on Profiles.current and on persistent AppState or
 * GameState flags, and OnDestroy detaches the observers and static events that Start attached.
 */
using UnityEngine;
using OnePF;
using Analytics;
using System.Collections.Generic;
using ChartboostSDK;

public class MainMenuScreen : Screen
{
	private const int BTN_COUNT = 5;

	[SerializeField]
	private Button m_playButton;

    [SerializeField]
    private Button m_more_Games;
    
    [SerializeField]
	private Button m_optionsButton;
	
	[SerializeField]
	private Button m_exitButton;
	
	[SerializeField]
	private TextButton m_btnProfile;
	
	[SerializeField]
	private TextButton m_btnProfile2;
	
	[SerializeField]
	private TextButton m_creditsButton;
	
	[SerializeField]
	private TextButton m_extrasButton;

    [SerializeField]
    private TextButton m_achievementsButton;

    [SerializeField]
    private TextButton m_unlockButton;

    [SerializeField]
    private LocalizedText m_CEText;

    [SerializeField]
    private Sprite m_layer_CEBack;

    [SerializeField]
    private TextMesh m_playerName;

    /// <summary>
    /// Start indexes entries 0 to 2, so the list needs at least three sprites.
    /// </summary>
    [SerializeField]
    private List<Sprite> m_animRandom;

    [SerializeField]
    private CompositionSequence m_animationStartMenu;
    
    [SerializeField]
    private TextButton[] m_leftButtons;

    private readonly Vector3 BUTTONS_ORIGIN_POSITION = new Vector3(-1200f, 0, 0);

    private string SOLVELIX_INI_FILE_NAME = "mpx.ini";

    private Vector3 m_menuBtnOffset = new Vector3(167f, -83f, -1f);

    /// <summary>
    /// Start hides entry 4 for paid or non-freemium builds, so the array needs at least five
    /// elements.
    /// </summary>
    [SerializeField]
    private Sprite[] m_menuBeginBtnParents;

    private const string BTN_PARENT_NAME = "button_parent_";
    private const string BTN_PARENT_NEW_NAME = "button_parent_new";

    
	public override void Awake()
	{
		base.Awake();

        m_animationStartMenu.Stop();

		m_playButton.onMouseClick += OnPlayButton;
		m_exitButton.onMouseClick += OnExitButton;
		m_creditsButton.onMouseClick += OnCreditsButton;
		// Plain assignment here, unlike the += lines, replaces any handler already on the button.
		m_extrasButton.onMouseClick = OnExtrasButtonClick;
		m_achievementsButton.onMouseClick += OnAchievementButton;
        DebugUtils.Log("1");
		m_optionsButton.onMouseClick += OnOptionsButton;
		m_btnProfile.onMouseClick += OnProfileButton;
		m_btnProfile2.onMouseClick += OnProfileButton;
        m_unlockButton.onMouseClick = OnUnlockButtonClick;
        m_more_Games.onMouseClick = OnMoreAppsButtonClick;
    }

    /// <summary>
    /// Loops through timers: after a random wait of 5 to 8 seconds the sprite is shown, played once
    /// from start to end and hidden, and then the same method schedules the next wait.
    /// </summary>
    void PlayAnimationRandom(Sprite anim)
    {
        AddTimer( Randomizer.Float( 5.0f, 8.0f ), (timer) =>
        {
            anim.Show();
            anim.PlayAnimation( ChangeType.StartToEnd ).onFinish += () =>
            {
                anim.Hide();
                PlayAnimationRandom(anim);
            };
        });
    }

    void SetLeftButtonsPositions()
    {
      
    }
	
	public override void Start()
    {
		base.Start();

        AudioSystem.PlayMusic("track_main_menu", null);

        SetLeftButtonsPositions();
        
        m_animationStartMenu.Play();

        DebugUtils.Log("isFreemium " + App.isFreemium + "; purchased " + App.isPurchased);
        // The unlock button and its parent are hidden unless this is a freemium build that has not
        // been bought.
        if (!App.isFreemium || App.isPurchased)
        {
            m_menuBeginBtnParents[4].Hide();
            m_unlockButton.Hide();
        }

		// The first two Starts only set one flag each; from the third Start onward every visit
		// caches and shows a Chartboost interstitial.
		if (!AppState.Has("interstitial_is_not_showed"))
		{
			DebugUtils.Log("need show_interstitial");
			AppState.SetIfNot("interstitial_is_not_showed", true);
		}
		else
		{
			if (!AppState.Has("interstitial_is_not_showed2"))
			{
				DebugUtils.Log("need show_interstitial2");
				AppState.SetIfNot("interstitial_is_not_showed2", true);
			}
			else
			{
				Chartboost.cacheInterstitial(CBLocation.Default);
				Chartboost.showInterstitial(CBLocation.Default);
				DebugUtils.Log("show_interstitial");
			}
		}

		// Logged only when SetIfNot returns true for this flag, so the event marks the first menu
		// appearance.
		if (AppState.SetIfNot("0020_1st_main_menu_appear", true))
		{
			DebugUtils.Log("flurry event: 0020_1st_main_menu_appear");
			MonoSingleton<Flurry>.Instance.LogEvent(
				"0020_1st_main_menu_appear",
				new Dictionary<string, string>
				{
					{"t_log_cal", App.LogCalTime()},
					{"t_log_play", App.LogPlayTime()}
				}
			);
		}

        // The inventory, minigame and symbol panels are hidden on every menu Start.
        GenericPanel<InventoryPanel>.Hide();
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<SymbolHOPanel>.Hide();

        // If HideDynamically returns false, the panel is faded out with MovieFadeOut instead.
        if (!IngamePanel.HideDynamically())
        {
            IngamePanel.MovieFadeOut();
        }

        if (!App.isFreemium || App.isPurchased)
        {
            m_menuBeginBtnParents[4].Hide();
            m_unlockButton.Hide();
        }

        // A failed sign-in is stored in GooglePlayAuthFalse, so later Starts do not try to
        // authenticate again.
        if (!AppState.Has("GooglePlayAuthFalse") && !Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(authenticated =>
                {
                    if (!authenticated)
                    {
                        AppState.SetIfNot("GooglePlayAuthFalse", true);
                    }
                    Debug.Log("google play authenticated: " + authenticated);
                }
            );
        }


        // Runs after the intro animation; when corrupt profiles exist, their report ends by
        // opening the new-profile dialog itself.
        m_animationStartMenu.onFinish += (finish) =>
        {
            if (Profiles.corruptProfiles.Count > 0)
            {
                ReportCorruptedProfiles();
            }
            else
            {
                ShowNewProfileDialog();
            }
        };

        // Applies the current profile before ShowGameFinishMessage, which reads Profiles.current
        // and GameState.
        Profiles.ApplyCurrent();
        ShowGameFinishMessage();

        // Clears the shown name when the last profile is deleted; OnDestroy removes this observer
        // by name.
        NotificationCenter.AddObserver("LastProfileDelete", notify => {
            m_playerName.text = string.Empty;
        });
        Resources.UnloadUnusedAssets();
        // All three start hidden, so each appears only when its random timer fires.
        m_animRandom[0].Hide();
        m_animRandom[1].Hide();
        m_animRandom[2].Hide();
        PlayAnimationRandom(m_animRandom[0]);
        PlayAnimationRandom(m_animRandom[1]);
        PlayAnimationRandom(m_animRandom[2]);

        // Billing is started only for unpaid freemium builds while OpenIAB is not yet initialized;
        // the handlers are attached before init so its billing-supported event is caught.
        if (!OpenIAB.IsInitialized && (!App.isPurchased && App.isFreemium))
        {
            // Chain: billing supported queries inventory for App.PurchaseName, and a successful
            // query that holds that purchase marks the app purchased and hides the unlock button.
            OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            DebugUtils.Log("INIT_IAB_1");
         
            const string key1 = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

            var opts = new Options();
            // The inventory check waits up to 20 s and store discovery up to 10 s; the Google
            // store is the only one offered and preferred.
            opts.checkInventoryTimeoutMs = 20000;
            opts.discoveryTimeoutMs = 10000;
            opts.checkInventory = true;
            opts.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
            opts.prefferedStoreNames = new[]
                {
                    OpenIAB_Android.STORE_GOOGLE
                };
            opts.availableStoreNames = new[]
                {
                    OpenIAB_Android.STORE_GOOGLE
                };
            opts.storeKeys = new Dictionary<string, string>()
                {
                    {OpenIAB_Android.STORE_GOOGLE, key1}
                };
            opts.storeSearchStrategy =
                    SearchStrategy.INSTALLER_THEN_BEST_FIT
                    ;

            DebugUtils.Log("INIT_IAB_2");
            OpenIAB.init(opts);
        }
	}

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // Escape opens a yes/no dialog and quits only when the player confirms.
        if( Input.GetKeyUp( KeyCode.Escape ) )
        {
            var msgId = "yesno_dialog";

            RequestDialog<bool>.DoShow(
                msgId,
                ( dialog ) =>
                    {
                        if( dialog.result )
                        {
                            Application.Quit();
                        }
                    },
                Localization.GetString( "want_to_exit" )
            );
        }
    }

    public virtual void OnDestroy()
    {
        // Observers and the static OpenIAB events are detached so they stop calling into this
        // destroyed screen.
        NotificationCenter.RemoveAllObserversByNotifiName("LastProfileDelete");
        NotificationCenter.RemoveAllObserversByNotifiName("ProfileChoosed");

        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
    }

    void billingSupportedEvent()
    {
        DebugUtils.Log("billingSupportedEvent");
        // Queries only the single unlock product.
        OpenIAB.queryInventory(new[]
            {
                App.PurchaseName
            }
        );
    }

    /// <summary>
    /// A null inventory, or one without App.PurchaseName, leaves the purchase state unchanged.
    /// </summary>
    void queryInventorySucceededEvent(Inventory inventory)
    {
        DebugUtils.Log("queryInventorySucceededEvent: " + inventory);
        if (inventory != null && inventory.HasPurchase(App.PurchaseName))
        {
            App.isPurchased = true;
            m_unlockButton.Hide();
        }
    }
    
	void queryInventoryFailedEvent(string error)
	{
	    DebugUtils.Log("queryInventoryFailedEvent: " + error);
	}

	public override void OnResignTop()
	{
		base.OnResignTop();
	}

    public override void OnBecameTop()
    {
        // Refreshed each time the menu returns to the top of the screen stack; empty when no
        // profile is current.
        m_playerName.text = ( Profiles.current != null ) ? Profiles.current.name.ToUpper() : string.Empty;
        base.OnBecameTop();
    }

	public override void FadeIn(float to)
	{
		base.FadeIn(to);

		if( m_playerName != null )
			m_playerName.FadeInOldWay( to, 0.25f );
	}

	public override void FadeOut()
	{
		base.FadeOut();

		if( m_playerName != null )
            m_playerName.FadeOutOldWay(0.25f);
	}

	private void OnPlayButton( MouseResponder button )
	{
        AudioSystem.StopMusic();

		// The first press sets the 0030 flag and logs it; later presses log the 0031 event only
		// once, when SetIfNot returns true.
		if( AppState.Has( "0030_1st_run_press_play" ) )
		{
			if( AppState.SetIfNot( "0031_2d_run_press_play", true ) )
			{
				DebugUtils.Log("flurry event: 0031_2d_run_press_play");
				MonoSingleton<Flurry>.Instance.LogEvent(
					"0031_2d_run_press_play",
					new Dictionary<string, string>
					{
						{"t_log_cal", App.LogCalTime()},
						{"t_log_play", App.LogPlayTime()}
					}
				);
			}
		}
		else
		{
			AppState.Set("0030_1st_run_press_play", true);
			DebugUtils.Log("flurry event: 0030_1st_run_press_play");
			MonoSingleton<Flurry>.Instance.LogEvent(
				"0030_1st_run_press_play",
				new Dictionary<string, string>
				{
					{"t_log_cal", App.LogCalTime()},
					{"t_log_play", App.LogPlayTime()}
				}
			);
		}

		// Music stops even when no profile is current, but then nothing else happens.
		if( Profiles.current != null )
		{
            // A gameType of -1 sends the player through the mode_select dialog before the intro.
            if (Profiles.current.options.gameType == -1)
            {
                RequestDialog<int>.DoShow("mode_select", (a) => {
                    PlayGame();
                });
            }
            else
            {
                // Cases: standard game not complete starts the intro; a COLLECTORS_EDITION build
                // with its campaign unfinished starts 100_career_bottom; otherwise the player is
                // asked whether to play again.
                if (GameState.Has("STANDART_GAME_HAS_COMPLETE"))
                {
                    if (App.COLLECTORS_EDITION && !GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"))
                    {
                        // The lastLevel of the profile is cleared and saved once, guarded by
                        // COLLECTORS_GAME_FIRST_IN.
                        if (!GameState.Has("COLLECTORS_GAME_FIRST_IN"))
                        {
                            GameState.Set("COLLECTORS_GAME_FIRST_IN", true);
                            Profiles.current.lastLevel = string.Empty;
                            Profiles.current.Save();
                        }
                        App.StartPlaying("100_career_bottom");
                    }
                    else
                    {
                        // Phones get a separate dialog id; the exit dialog makes the same choice.
                        var msgId = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";

                        RequestDialog<bool>.DoShow(msgId, (dialog) =>
                            {
                                // A yes wipes GameState, resets the mode and last level, saves the
                                // profile, and then reruns mode selection before the intro.
                                if (dialog.result)
                                {
                                    GameState.Reset();
                                    Profiles.current.options.gameType = -1;
                                    Profiles.current.lastLevel = string.Empty;
                                    Profiles.current.Save();
                                    RequestDialog<int>.DoShow("mode_select", (a) => {
                                        PlayGame();});
                                }
                                ;
                            }, Localization.GetString("want_play_again", "common"));
                    }
                }
                else
                {
                    PlayGame();
                }
            }
		}
	}

	private void OnExitButton( MouseResponder button )
	{
		var msgId = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";

		RequestDialog<bool>.DoShow( msgId, ( dialog ) =>
		{
		    if( dialog.result )
		    {
		        // Mouse input on the button is switched off before quitting so further clicks are
		        // ignored.
		        m_exitButton.ignoreMouse = true;
		        Application.Quit();
		    };
		}, Localization.GetString( "want_to_exit" ) );
	}

	private void OnOptionsButton( MouseResponder button )
	{
        // Options need a current profile; otherwise the click does nothing.
        if( Profiles.current != null )
        {
            App.LoadScreen( "options" );
        }
	}

    private void OnMoreAppsButtonClick(MouseResponder button)
    {
        AudioSystem.PlaySound("common/ingame_menu_mouse_enter");
        var a = 1;
        if (App.isFreemium && !App.isPurchased)
        {
            a = 0;
        }
        // The Chartboost More Apps page is shown on every press; only the Flurry event name
        // differs between the first press and later ones.
        Chartboost.hasMoreApps(CBLocation.Default);
        Chartboost.showMoreApps(CBLocation.Default);

        if (AppState.Has("1st_run_moregames_press"))
        {
            DebugUtils.Log("flurry event: moregames_press");
            DebugUtils.Log("t_log_cal: " + App.LogCalTime());
            DebugUtils.Log("t_log_play: " + App.LogPlayTime());
            MonoSingleton<Flurry>.Instance.LogEvent(
                "moregames_press",
                new Dictionary<string, string>
                {
                    {"t_log_cal", App.LogCalTime()},
                    {"t_log_play", App.LogPlayTime()}
                }
            );
        }
        else
        {
            AppState.SetIfNot("1st_run_moregames_press", true);
            DebugUtils.Log("flurry event: 1st_run_moregames_press");
            DebugUtils.Log("t_log_cal: " + App.LogCalTime());
            DebugUtils.Log("t_log_play: " + App.LogPlayTime());
            MonoSingleton<Flurry>.Instance.LogEvent(
                "1st_run_moregames_press",
                new Dictionary<string, string>
                {
                    {"t_log_cal", App.LogCalTime()},
                    {"t_log_play", App.LogPlayTime()}
                }
            );
        }
        DebugUtils.Log("pressed_button_more_app");
    }

    private void OnAchievementButton(MouseResponder button)
    {
        DebugUtils.Log("pressed_button_achievements");
        // Without a signed-in user, a message is shown for 7 seconds instead of the achievements
        // UI.
        if (Social.localUser.authenticated)
        {
            DebugUtils.Log("User_login_achievements");
            Social.ShowAchievementsUI();
        }
        else
        {
            DebugUtils.Log("User_TRY_login_achievements");
            MessageDialog.DoShow("message_dialog",
                Localization.GetString("login_to_game_center", "common"),
                null,
                7f);
        }
    }

	private void OnCreditsButton( MouseResponder m )
	{
		App.LoadScreen( "credits" );
	}

	private void OnExtrasButtonClick( MouseResponder m )
	{
		// Extras need a current profile; the bonus level opens only in COLLECTORS_EDITION builds,
		// otherwise a buy message is shown for 7 seconds.
		if( Profiles.current != null )
		{
			if( App.COLLECTORS_EDITION )
			{
				App.LoadLevel( "bonus_gameplay_screen" );
			}
			else
			{
				MessageDialog.DoShow( "message_dialog", Localization.GetString( "extra_buy_the_game", "common" ), null, 7f );	
			}		
		}
	}

    private void OnUnlockButtonClick(MouseResponder m)
    {
        DebugUtils.Log("UPSELL_PRESS_1");
        // The Flurry event is sent at most once and only while upsell_reached is unset, with
        // last_earned_achievement defaulting to 0. The promo screen opens in every case.
        if (!AppState.Has("upsell_reached"))
        {
            DebugUtils.Log("UPSELL_2");
            if (AppState.SetIfNot("0080_1st_run_main_menu_unlock", true))
            {
				Debug.LogWarning("flurry event: 0080_1st_run_main_menu_unlock");

                var achievements = GameState.Get("last_earned_achievement", 0).ToString();
                MonoSingleton<Flurry>.Instance.LogEvent(
                    "0080_1st_run_main_menu_unlock",
                    new Dictionary<string, string>
                    {
                        {"t_log_cal", App.LogCalTime()},
                        {"t_log_play", App.LogPlayTime()},
                        {"last_achieve_ID", achievements}
                    }
                );
            }
        }
        AudioSystem.PlaySound("common/ingame_menu_mouse_enter");
        PromoScreen.Show("main_menu");
        DebugUtils.Log("UPSELL_3");
    }

    private void OnProfileButton( MouseResponder m )
	{
        App.LoadScreen( "profiles" );
	}

    private void ShowGameFinishMessage()
    {
        // Each finish message is shown once, because its SHOW_ flag is set inside the 1 second
        // timer right after the dialog. In COLLECTORS_EDITION builds both timers can be queued in
        // the same Start.
        if (Profiles.current != null)
        {
            if (App.COLLECTORS_EDITION)
            {
                if (GameState.Has("STANDART_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_SE_FINISHED_MESSAGE"))
                {
                    AddTimer(1.0f, (a) =>
                    {
                        MessageDialog.DoShow("message_dialog", Localization.GetString("standart_game_finished", "common"), null, 7f);
                        GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
                    });
                }

                if (GameState.Has("COLLECTORS_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_CE_FINISHED_MESSAGE"))
                {
                    AddTimer(1.0f, (a) =>
                    {
                        MessageDialog.DoShow("message_dialog", Localization.GetString("ce_is_complete", "common"), null, 7f);
                        GameState.Set("SHOW_CE_FINISHED_MESSAGE", true);
                    });
                }
            }
            else
            {
                if (GameState.Has("STANDART_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_SE_FINISHED_MESSAGE"))
                {
                    AddTimer(1.0f, (a) =>
                    {
                        MessageDialog.DoShow("message_dialog", Localization.GetString("ce_is_complete", "common"), null, 7f);
                        GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
                    });
                }
            }
        }
    }

	private void PlayGame()
	{
        App.StartPlaying("00_intro");
    }

    private void ReportCorruptedProfiles()
    {
        // Dialogs are chained, each close callback showing the next. With 2 corrupt profiles, the
        // first call shows index 0 with showNextCorruptProfile as callback and bumps index to 1;
        // closing it shows index 1, which equals cnt - 1, so its callback hides the blocker, opens
        // the new-profile dialog and clears the list.
        var cnt = Profiles.corruptProfiles.Count;
        var index = 0;

        // Declared as null first so the lambda can refer to itself.
        System.Action<MessageDialog> showNextCorruptProfile = null;
        showNextCorruptProfile = (a) =>
        {
            // index is read when the lambda runs, not when it was created, so each call picks the
            // next name.
            var profileName = Profiles.corruptProfiles[index];
            MessageDialog.DoShow("message_dialog",
                                 "\"" + profileName + "\" " + Localization.GetString("PROFILE_CORRUPT", "common"),
                                 index == cnt - 1 ?
                                 (m) =>
                                     {
                                         m_inputBlocker.Hide();
                                         ShowNewProfileDialog();
                                         Profiles.corruptProfiles.Clear();
                                     }
                                 : showNextCorruptProfile);
            index++;
        };

        // Input stays blocked from here until the last dialog closes; the first dialog waits 0.5
        // s.
        m_inputBlocker.Show();
        AddTimer(0.5f, (timer) =>
            {
                showNextCorruptProfile(null);
            });
    }

    private void ShowNewProfileDialog()
    {
        // Asks for a name only when no profile is current; otherwise it shows the current name and
        // copies the full-screen state into the profile options.
        if (Profiles.current == null)
        {
            m_inputBlocker.Show();

            AddTimer(0.1f, (timer) =>
            {
                RequestDialog<string>.DoShow("newProfile", (dialog) =>
                {
                    m_inputBlocker.Hide();

                    // An empty name creates no profile; a non-empty one is added, saved and logged
                    // as a first or second creation event.
                    if (dialog.result != string.Empty)
                    {
                        if (AppState.Has("0025_1st_run_player_created"))
                        {
                            if (AppState.SetIfNot("0026_2d_run_player_created", true))
                            {
                                DebugUtils.Log("flurry event: 0026_2d_run_player_created");
                                MonoSingleton<Flurry>.Instance.LogEvent(
                                    "0026_2d_run_player_created",
                                    new Dictionary<string, string>
                                    {
                                        {
                                            "t_log_cal", App.LogCalTime()
                                        },
                                        {
                                            "t_log_play", App.LogPlayTime()
                                        }
                                    }
                                );
                            }
                        }
                        else
                        {
                            AppState.Set("0025_1st_run_player_created", true);
                            DebugUtils.Log("flurry event: 0025_1st_run_player_created");
                            MonoSingleton<Flurry>.Instance.LogEvent(
                                "0025_1st_run_player_created",
                                new Dictionary<string, string>
                                {
                                    {
                                        "t_log_cal", App.LogCalTime()
                                    },
                                    {
                                        "t_log_play", App.LogPlayTime()
                                    }
                                }
                            );
                        }

                        Profiles.AddProfile(dialog.result, true);
                        Profiles.Save();
                    }
                }, (string) null, true);
            });
        }
        else
        {
            m_playerName.text = Profiles.current.name.ToUpper();
            // The new-profile dialog is skipped on this path, so the name label is filled
            // directly.
            Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;                                      
        }
    }
}

/*
 * Runs the zoomed book puzzle: picking up the compass, inserting the dial, brushing powder,
 * turning a circle to the right angle and pressing a button to open the book, then collecting the
 * crystal and paging through the book. Start wires each zone to a task or a mouse handler. Each
 * step reveals the next zone only when it finishes, so the order is compass, dial, brush, rotate
 * and press, then crystal and pages. Progress lives in GameState flags, and the branches for an
 * already complete task rebuild the same end state without animations. The shared `count` field
 * holds the visible page index used by both page handlers and EndGame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Actions;

public class Scene_02_zoom_book : MinigameScene
{
    /// <summary>
    /// EndGame sets this flag once. It decides whether EndGame plays the opening animation or jumps
    /// straight to the opened layout, and it stops the button and the brush task from opening the
    /// book a second time.
    /// </summary>
    public const string GS_OPEN_BOOK = "02_zoom_book_open_book";
    /// <summary>
    /// Set the first time the dial task callback runs.
    /// </summary>
    public const string GS_DISK_INSERTED = "02_zoom_book_disk_imserted";

    [SerializeField] private GameContainer m_layerToolsCrystal;                              // crystal object

    [SerializeField] private Sprite m_layerSmolCircle;                                       // rotate circle
    [SerializeField] private Sprite m_layerCirkle;                                           // static circle
    [SerializeField] private Sprite m_layerDorOpen_1;                                        // door left
    [SerializeField] private Sprite m_layerDorOpen_2;                                        // door right

    /// <summary>
    /// Awake sets every page's opacity to 0. EndGame fades in page 0, and the next and previous
    /// handlers cross-fade page `count` to `count` plus or minus one, so only one page is meant to
    /// be visible.
    /// </summary>
    [SerializeField] private List<Sprite> m_pages;                                           // pages in book

    [SerializeField] private Sprite m_layerButtonOpen1;                                      // open button
    [SerializeField] private Sprite m_layerButtonOpen2;                                      // open button

    [SerializeField] private ActiveZone m_zoneApplyDial;                                     // apply dial
    [SerializeField] private ActiveZone m_zoneApplyBrushPowder;                              // apply brush
    [SerializeField] private ActiveZone m_zoneFindCrystal;                                   // find crystal       
    [SerializeField] private ActiveZone m_zoneNextPage;                                      // next page
    [SerializeField] private ActiveZone m_zonePrevPage;                                      // prev page
    [SerializeField] private ActiveZone m_zoneButtonOpen;                                    // press button
    [SerializeField] private ActiveZone m_zoneSvitok;                                        // svitok
    [SerializeField] private ActiveZone m_zoneFly1;                                          // fly 1
    [SerializeField] private ActiveZone m_zoneFly2;                                          // fly 2
    [SerializeField] private ActiveZone m_zoneFly3;                                          // fly 3
    [SerializeField] private ActiveZone m_zoneKompass;                                       // kompass on book

    [SerializeField] private CompositionSequence m_animationOpen;                            // open horizontal
    [SerializeField] private CompositionSequence m_animationBrushAction;                     // brush

    [SerializeField] private CompositionSequence m_MuhaIDLE16;                               // fly in place
    [SerializeField] private CompositionSequence m_MuhaIDLE25;                               // fly in place
    [SerializeField] private CompositionSequence m_MuhaIDLE34;                               // fly in place

    [SerializeField] private CompositionSequence m_Perelet123;                               // fly over horizontal 
    [SerializeField] private CompositionSequence m_perelet232;                               // fly inside vertical
    [SerializeField] private CompositionSequence m_perelet311;                               // fly over vertical;

    [SerializeField] private CompositionSequence m_KompassFly1;                              // kompass tween animation top level
    [SerializeField] private CompositionSequence m_KompassFly341;                            // kompass tween animation bottom menu
    private List<string> randomMusic = new List<string> {"track01", "track101", "track103", "track104", "track105"};
    private Vector2 m_start;
    /// <summary>
    /// Index of the visible page. It starts at 0 and changes only after the new page has finished
    /// fading in, so callbacks that run during a transition still read the old index.
    /// </summary>
    int count;
    int m_point = 360;

    /// <summary>
    /// Hides every later-stage zone and animation, leaving the compass zone and the first fly's
    /// idle animation and zone as the parts the player can use at the start.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "02_fireplace";

        m_zoneApplyBrushPowder.Hide();
        m_zoneFindCrystal.Hide();
        m_zoneButtonOpen.Hide();

        m_animationOpen.StopAndHide();
        m_layerToolsCrystal.Hide();

        m_layerSmolCircle.Hide();

        m_animationBrushAction.Stop();
        m_layerCirkle.Hide();
        m_layerSmolCircle.Hide();

        m_zonePrevPage.Hide();
        m_zoneNextPage.Hide();

        for (int i = 0; i < m_pages.Count; i++)
        {
            m_pages[i].opacity = 0;
        }

        m_perelet232.StopAndHide();
        m_perelet311.StopAndHide();
        m_Perelet123.StopAndHide();
        m_MuhaIDLE25.StopAndHide();
        m_MuhaIDLE34.StopAndHide();
        m_zoneFly2.Hide();
        m_zoneFly3.Hide();
        m_zoneSvitok.Hide();

        m_zoneApplyDial.Hide();

        // UI.wide picks which of the two compass flight animations is used. The other is hidden so
        // only one compass is drawn, and the chosen one stays visible but stopped until the
        // compass zone is triggered.
        if (UI.wide)
        {
            m_KompassFly1.Stop();
            m_KompassFly341.StopAndHide();
        }
        else
        {
            m_KompassFly1.StopAndHide();
            m_KompassFly341.Stop();
        }
    }

    /// <summary>
    /// Start must run after Awake's hiding. The handlers registered here form the chain of steps,
    /// and later steps are reached only when an earlier handler shows their zone.
    /// </summary>
    public override void Start()
    {
        base.Start();

        // m_zoneSvitok is shown only by EndGame, so this postcard can only be opened after the
        // book is open.
        m_zoneSvitok.onMouseClick += (click) =>
        {
            ShowPostCard("post_02_2");
        };

        // The first time, this plays the flight animation matching the screen width. When it
        // finishes, it hands the map and diary buttons to the in-game panel and reveals the dial
        // zone. If the task is already complete, it jumps to that end state without the flight or
        // the tutorial.
        AddTriggerTask(m_zoneKompass, (task) =>
        {
            if (task.complete == false)
            {
                GameState.Set("tutor_back_flag_4");
                m_zoneKompass.Hide();
                if (UI.wide)
                {
                    m_KompassFly1.Play();
                    AudioSystem.PlaySound("02/02_compas_fly");
                    // Assigned with "=", so it replaces any earlier finish handler on this
                    // sequence instead of adding one.
                    m_KompassFly1.onFinish = (finkompass) =>
                        {
                            this.AddTutorial();
                            m_KompassFly1.StopAndHide();
                            AudioSystem.StopSound("02/02_compas_fly");
                            GameState.Set("map_in_panel");
                            m_zoneApplyDial.Show();
                            // The panel may not exist, so its buttons are shown only when there is
                            // an instance.
                            if (IngamePanel.instance != null)
                            {
                                IngamePanel.instance.m_mapBook.Show();
                                IngamePanel.instance.m_buttonDiary.Show();
                            }
                            Debug.Log("compass_on_place");
                        };
                }
                else
                {

                    m_KompassFly341.Play();
                    AudioSystem.PlaySound("02/02_compas_fly");
                    m_KompassFly341.onFinish = (finkompass) =>
                        {
                            this.AddTutorial();
                            m_KompassFly341.StopAndHide();
                            AudioSystem.StopSound("02/02_compas_fly");
                            GameState.Set("map_in_panel");
                            m_zoneApplyDial.Show();
                            if (IngamePanel.instance != null)
                            {
                                IngamePanel.instance.m_mapBook.Show();
                                IngamePanel.instance.m_buttonDiary.Show();
                            }
                            Debug.Log("compass_on_place");
                        };
                }
            }
            else
            {
                m_zoneKompass.Hide();
                m_KompassFly1.StopAndHide();
                m_KompassFly341.StopAndHide();
                GameState.Set("map_in_panel");
                m_zoneApplyDial.Show();
                if (IngamePanel.instance != null)
                {
                    IngamePanel.instance.m_mapBook.Show();
                    IngamePanel.instance.m_buttonDiary.Show();
                }
                Debug.Log("compass_on_place2");
            }
        }, Cursor.Type.HandAnimated);

        // The three fly zones form a cycle: 1 to 2 to 3 and back to 1. Hovering a zone hides it,
        // stops its idle animation and plays a flight. When the flight finishes, the next idle
        // animation and its zone appear, so only one fly zone is active at a time.
        m_zoneFly1.onMouseEnter += (enter) =>
        {
            m_zoneFly1.Hide();
            m_MuhaIDLE16.StopAndHide();
            m_Perelet123.ShowAndPlay();
            AudioSystem.PlaySound("02/02_fly_left");

            m_Perelet123.onFinish += (fin1) =>
            {
                m_Perelet123.StopAndHide();
                m_MuhaIDLE25.ShowAndPlay();
                m_zoneFly2.Show();
            };
        };
        m_zoneFly2.onMouseEnter += (enter) =>
        {
            m_zoneFly2.Hide();
            m_MuhaIDLE25.StopAndHide();
            m_perelet232.ShowAndPlay();
            AudioSystem.PlaySound("02/02_fly_down");

            m_perelet232.onFinish += (fin2) =>
            {
                m_perelet232.StopAndHide();
                m_MuhaIDLE34.ShowAndPlay();
                m_zoneFly3.Show();
            };
        };
        m_zoneFly3.onMouseEnter += (enter) =>
        {
            m_zoneFly3.Hide();
            m_MuhaIDLE34.StopAndHide();
            m_perelet311.ShowAndPlay();
            AudioSystem.PlaySound("02/02_fly_right");
            m_perelet311.onFinish += (fin3) =>
            {
                m_perelet311.StopAndHide();
                m_MuhaIDLE16.ShowAndPlay();
                m_zoneFly1.Show();
            };
        };

        // readyToPlay stays false until StartGame. Until then the inventory panel is shown instead
        // of the minigame panel, so tools can be dragged onto zones.
        readyToPlay = false;
        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("02/02_main_internoise");

        GenericPanel<InventoryPanel>.Show();
        GenericPanel<MinigamePanel>.Hide();


        // Both mini-quest flags are reset to false on every start and registered with GlobalHint
        // against a zone name, so a hint points at that zone only once the flag is turned true.
        // EndGame does that for the pages, and the fireplace scene's disk callback does it for the
        // brush.
        GameState.Set("mq_02_zoom_book_need_to_see_pages", false);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneNextPage.name, "mq_02_zoom_book_need_to_see_pages", true);

        GameState.Set("mq_02_zoom_book_need_apply_powder_brush", false);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyBrushPowder.name, "mq_02_zoom_book_need_apply_powder_brush", true);

        m_zoneNextPage.cursor = Cursor.Type.HandAnimated;
        m_zonePrevPage.cursor = Cursor.Type.HandAnimated;

        ShowTipOnClick(m_zoneApplyDial, "02_zoom_book_click_center");
        // The sound plays only the first time the dial is applied. In both cases the static circle
        // and the brush zone appear, so the brush can only be applied after the dial.
        AddApplyToolTask("01_dial", m_zoneApplyDial, delegate(Task task)
        {
            if (task.complete == false)
            {
                AudioSystem.PlaySound("02/02_dial_insert");
            }
            m_zoneApplyDial.Hide();
            GameState.SetIfNot(GS_DISK_INSERTED);
            m_layerCirkle.Show();
            m_zoneApplyBrushPowder.Show();
        }, false);


        ShowTipOnClick(m_zoneApplyBrushPowder, "02_zoom_book_click_sumbol");
        // The first time, this plays the brush animation and starts the rotation game when it
        // finishes. If already complete, it jumps the animation to its end with Rewind(true). It
        // then restarts the rotation game if the book is still closed, or calls EndGame to rebuild
        // the opened book.
        AddApplyToolTask("01_brush_powder", m_zoneApplyBrushPowder, delegate(Task task)
        {
            m_zoneApplyBrushPowder.Hide();
            if (task.complete == false)
            {
                AudioSystem.PlaySound("02/02_apply_brush");
                m_animationBrushAction.Play();
                m_animationBrushAction.onFinish += finish =>
                {
                    m_layerCirkle.Hide();
                    m_layerSmolCircle.Show();
                    m_zoneButtonOpen.Show();
                    StartGame();
                };
            }
            else
            {
                m_animationBrushAction.Rewind(true);
                if (GameState.Has(GS_OPEN_BOOK) == false)
                {
                    m_layerCirkle.Hide();
                    m_layerSmolCircle.Show();
                    m_zoneButtonOpen.Show();
                    StartGame();
                }
                else
                {
                    EndGame();
                }
            }
        }, false);

        // The crystal zone is shown only by EndGame. Collecting the crystal reveals the next-page
        // zone, so paging starts after the crystal.
        AddFindToolTask("02_crystal", m_layerToolsCrystal.gameObject, m_zoneFindCrystal, delegate(Task task)
        {
            m_zoneFindCrystal.Hide();
            m_zoneNextPage.Show();
        });

        // Нажатие на кнопку
        m_zoneButtonOpen.onMouseClick += (click) =>
        {
            // The button image is hidden as if pressed. On a wrong angle it comes back after 0.5 s
            // with a tip. On a correct angle EndGame runs, but only while the book is still
            // closed.
            AudioSystem.PlaySound("02/02_button_press");
            m_layerButtonOpen1.Hide();

            // This reads the circle's current Z rotation. For example, 180 passes and opens the
            // book, while 200 fails and shows the tip.
            if (CheckWinPos() == false)
            {
                AddTimer(0.5f, (a) =>
                {
                    m_layerButtonOpen1.Show();

                    ShowTip("02_book_zoom_not_finish_game");
                });
            }
            else
            {
                if (GameState.Has(GS_OPEN_BOOK) == false)
                {
                    EndGame();
                }
            }
        };

        // Переход в следующую страницу
        m_zoneNextPage.onMouseClick += (ckik) =>
        {
            // Both arrows are hidden for the whole transition, so a second click cannot start
            // another fade with a stale `count`. The steps run in order: fade out the current page
            // (0.2 s), fade in page count+1 (0.2 s), increment `count`, and after another 0.2 s
            // show the arrows again.
            AudioSystem.PlaySound("02/02_change_page");
            m_zonePrevPage.Hide();
            m_zoneNextPage.Hide();         

                m_pages[count].RunAction(
                    Sequence.Create(
                        Actions.FadeOut.Create(0.2f),
                        CallFunc.Create(() =>
                        {
                            m_pages[count + 1].RunAction(Sequence.Create(Actions.FadeIn.Create(0.2f),
                                CallFunc.Create(() =>
                                {
                                    count++;
                                    // Reaching the third page, index 2, marks the clock page as
                                    // viewed and clears the pages quest. If the fireplace clock is
                                    // not yet set, it turns on the fireplace clock quest. The
                                    // fireplace scene reads the viewed flag to make its clock
                                    // hands draggable.
                                    if(count == 2)
                                    {                                        
                                        GameState.SetIfNot("02_zoom_book_clock_page_viewed");
                                        GameState.Set("mq_02_zoom_book_need_to_see_pages", false);
                                        if(GameState.Has("02_zoom_fireplace_clock_set") == false)
                                        {
                                            GameState.Set("mq_02_zoom_fireplace_need_to_set_clock", true);
                                        }
                                    }

                                    AddTimer(0.2f, (timer) =>
                                        {
                                            m_zonePrevPage.Show();
                                            // The next arrow stays hidden on the last page, so
                                            // count+1 never goes past the list. With 4 pages, for
                                            // example, it disappears when `count` reaches 3.
                                            if (count == m_pages.Count - 1)
                                            {
                                                m_zoneNextPage.Hide();
                                            }
                                            else
                                            {
                                                m_zoneNextPage.Show();
                                            }
                                        });
                                }
                                    )
                                )
                            );
                        }
                    )

                    )
                );
        };

        // Переход в предыдущую страницу                                
        m_zonePrevPage.onMouseClick += (ckik) =>
        {
            // Mirrors the next-page handler: fade out, fade in page count-1, then decrement. The
            // previous arrow is hidden at index 0, so `count` never goes below 0. The next arrow
            // is always shown again after going back.
            AudioSystem.PlaySound("02/02_change_page");
            m_zonePrevPage.Hide();
            m_zoneNextPage.Hide();
                m_pages[count].RunAction(
                    Sequence.Create(
                        Actions.FadeOut.Create(0.2f),
                        CallFunc.Create(() =>
                        {
                            m_pages[count - 1].RunAction(Sequence.Create(Actions.FadeIn.Create(0.2f),
                                CallFunc.Create(() =>
                                {
                                    count--;
                                    AddTimer(0.2f, (timer) =>
                                        {
                                            m_zoneNextPage.Show();
                                            if (count == 0)
                                            {
                                                m_zonePrevPage.Hide();
                                            }
                                            else
                                            {
                                                m_zonePrevPage.Show();
                                            }
                                        });
                                }
                                )
                                )
                            );

                        }
                    )
                    )
                );
        };
    }

    /// <summary>
    /// While the rotation game has started and the book is still closed, the global hint points at
    /// the rotating circle. Otherwise the base class chooses.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        if (GameState.Has("02_zoom_book_game_started") && GameState.Has(GS_OPEN_BOOK) == false)
        {
            return m_layerSmolCircle.globalPos;
        }

        return base.GlobalHintCandidate();
    }


    //------------------------------------------------------
    private float GetAngle(Vector2 pos, Vector2 mp)
    {
        // Vector2.Angle gives an unsigned 0 to 180 degrees from straight up, and points to the
        // right are mirrored to 360 minus that value. The result is the angle counterclockwise
        // from up, the same direction as a positive Z rotation: up is 0, left is 90, down is 180
        // and right is 270.
        float angle = Vector2.Angle(mp - pos, new Vector2(0f, 1f));
        if (mp.x > pos.x)
            angle = 360f - angle;

        return angle;
    }

    //-------------------------------------------------------
    private void StartGame()
    {
        // Switches to the minigame panel and restores the circle's saved rotation (0 if never
        // saved). It then makes the circle draggable, so it rotates by the change in pointer angle
        // around its centre rather than snapping to the pointer.
        readyToPlay = true;
        GenericPanel<InventoryPanel>.Hide();
        GenericPanel<MinigamePanel>.Show();
        GameState.SetIfNot("02_zoom_book_game_started");

        float angle = (float)GameState.Get("02_cover_rotation", 0f);
        m_layerSmolCircle.transform.eulerAngles = new Vector3(0f, 0f, angle);
        m_layerSmolCircle.cursor = Cursor.Type.HandAnimated;
        m_layerSmolCircle.onMouseDown = (a) =>
        {
            AudioItem sound = null;
            Vector2 start = m_layerSmolCircle.transform.position;
            float oldAngle = GetAngle(start, App.mousePosition2D);

            TrackMouse((p1) =>
            {
                float curAngle = GetAngle(start, p1);
                // The rotation sound starts only once the pointer has moved more than 1 degree and
                // no copy is playing. Its finish handler clears `sound`, so a new copy can start
                // later.
                if (sound == null && Mathf.Abs(curAngle - oldAngle) > 1f)
                {
                        sound = PlaySound("02/02_dial_rounding");
                        sound.onFinish += (item) =>
                        {
                            sound = null;
                        };
                }

                // When the drag crosses straight up, the angle jumps between about 359 and 0,
                // giving a delta near ±360. Because rotation is taken modulo 360, the visible
                // orientation barely changes.
                m_layerSmolCircle.transform.eulerAngles += new Vector3(0f, 0f, curAngle - oldAngle);
                oldAngle = curAngle;
            }, (p2) =>
            {
                StopSound("02/02_dial_rounding");
                sound = null;
                Debug.Log(m_layerSmolCircle.transform.eulerAngles.z);

                // The release angle is saved so StartGame restores the same orientation the next
                // time the scene runs.
                GameState.Set("02_cover_rotation", m_layerSmolCircle.transform.eulerAngles.z);
            });
        };
    }

    //-------------------------------------------------------
    private bool CheckWinPos()
    {
        // eulerAngles.z is read back in the range 0 to 360. The winning window is the open
        // interval from 170 to 189, and the 180 set by OnSkip falls inside it.
        float angle = m_layerSmolCircle.transform.eulerAngles.z;

        if (angle < 189 && angle > 170)
        {
            return true;
        }
        return false;
    }

    //-------------------------------------------------------
    bool m_isSkip;

    //-------------------------------------------------------
    private void EndGame()
    {
        // Restores the inventory panel and disables the rotation game. If the clock page has not
        // been viewed yet, it raises the pages quest.
        GenericPanel<InventoryPanel>.Show();
        GenericPanel<MinigamePanel>.Hide();

        readyToPlay = false;

        if(GameState.Has("02_zoom_book_clock_page_viewed") == false)
        {
            GameState.Set("mq_02_zoom_book_need_to_see_pages", true);
        }

        // First opening: the open animation plays and every fly is removed. When it finishes, the
        // crystal, the postcard zone and page 0 appear. On later calls the else branch builds the
        // same opened layout at once, with the door layers shown directly instead of animated.
        if (GameState.Has(GS_OPEN_BOOK) == false)
        {
            ShowTip("02_zoom_book");
            Debug.Log("true");
            GameState.SetIfNot(GS_OPEN_BOOK, true);

            m_layerButtonOpen1.Hide();
            m_layerButtonOpen2.Hide();
            m_zoneButtonOpen.Hide();
            m_animationBrushAction.Hide();
            m_layerSmolCircle.Hide();

            AudioSystem.PlaySound("02/02_book_open");
            m_animationOpen.ShowAndPlay();

            m_MuhaIDLE16.StopAndHide();
            m_MuhaIDLE25.StopAndHide();
            m_MuhaIDLE34.StopAndHide();
            m_Perelet123.StopAndHide();
            m_perelet232.StopAndHide();
            m_perelet311.StopAndHide();
            m_zoneFly1.Hide();
            m_zoneFly2.Hide();
            m_zoneFly3.Hide();

            m_animationOpen.onFinish += (finish) =>
            {
                m_zoneFindCrystal.Show();
                m_zoneFly1.Hide();
                m_zoneFly2.Hide();
                m_zoneFly3.Hide();

                m_zoneSvitok.Show();

                m_layerToolsCrystal.Show();

                // Hides whichever page `count` points at before fading in page 0.
                m_pages[count].opacity = 0;
                m_pages[0].RunAction(Sequence.Create(Actions.FadeIn.Create(0.2f), CallFunc.Create(() =>
                    {
                        Debug.Log("working with active zone");
                    })
                    )
                );
            };
        }
        else
        {
            Debug.Log("false");
            m_animationBrushAction.Hide();
            // The opening animation is rewound rather than played, since the book is already
            // recorded as open.
            m_animationOpen.Rewind(false);
            m_animationOpen.Rewind(true);

            m_MuhaIDLE16.StopAndHide();
            m_MuhaIDLE25.StopAndHide();
            m_MuhaIDLE34.StopAndHide();
            m_Perelet123.StopAndHide();
            m_perelet232.StopAndHide();
            m_perelet311.StopAndHide();
            m_zoneFly1.Hide();
            m_zoneFly2.Hide();
            m_zoneFly3.Hide();

            m_layerButtonOpen1.Hide();
            m_layerButtonOpen2.Hide();
            m_zoneButtonOpen.Hide();


            m_layerDorOpen_1.Show();
            m_layerDorOpen_2.Show();

            m_zoneFindCrystal.Show();

            m_zoneSvitok.Show();

            m_layerToolsCrystal.Show();

            // The page at `count` is shown at once, with no fade.
            m_pages[count].opacity = 1;
        }
    }

    //---ON SKIP------------------------------------------
    public override void OnSkip()
    {
        // Skipping keeps the player in this scene. It puts the circle at 180, inside the winning
        // window, and runs EndGame, which opens the book. It then marks the scene complete under
        // its name.
        m_needReturnToParentLocationOnComplete = false;

        if (!m_isSkip)
        {
            m_layerSmolCircle.transform.eulerAngles = new Vector3(0f, 0f, 180f);
            EndGame();
            GameState.SetIfNot(name + "_complete", true);
            m_isSkip = true;
        }
    }
    /// <summary>
    /// Holds Tutorial.instance so the start callback can check it for null.
    /// </summary>
    Tutorial tutorial;
    TutorialStep step10;

    /// <summary>
    /// The condition parses as A || B || (C &amp;&amp; D), since &amp;&amp; binds tighter, so it
    /// returns early while hints are collecting info, after the tutorial is complete, or when the
    /// current step is between 18 and 100. Otherwise it registers step 10, which points at the
    /// diary button. That step is activated only if the tutorial has not passed step 9, and the
    /// dial zone is hidden while it runs.
    /// </summary>
    private void AddTutorial()
    {
        if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep > 17 && Tutorial.currentStep < 101)
            return;
        tutorial = Tutorial.instance;
        // The horizontal position subtracts the left edge and a width-dependent offset. With
        // UI.leftSide 0 on a wide screen, for example, x = 1550 - 850 = 700.
        var step10 = new TutorialStep
        {
            number = 10,
            actionText = "01_map_click",
            text = "01_map",
            position = new Vector2(1550 - (UI.leftSide + (UI.wide ? 850 : 450)), 700),
            screen = this,
            arrowsPos = new List<Vector2>() { IngamePanel.instance.m_buttonDiary.globalPos },
            availableObjects = new HashSet<TutorialStep.TutorialActionObject>()
                                        {
                                            new TutorialStep.TutorialActionObject()
                                            {
                                               alredyUsed                   = false,
                                               displayAction                = TutorialStep.DisplayAction.None,
                                               stepAction                   = TutorialStep.StepAction.None,
                                               element                      = IngamePanel.instance.m_buttonDiary
                                            }
                                        }
        };

        // Clicking the diary button reports to the step, which is how step 10 learns the player
        // acted on it.
        IngamePanel.instance.m_buttonDiary.onMouseClick += step10.OnElementAction;
        tutorial.RegisterTutorialStep(step10);
        tutorial.Start(this, true, () =>
        {
            if (!Tutorial.isComplete && Tutorial.currentStep < 10 && tutorial != null)
            {
                m_zoneApplyDial.Hide();
                tutorial.ActivateStep(10);
            }
        });
        AddTimer(0.3f, (t) =>
        {
        }
          );
    }
}

/*
 * Shows the saved profiles as text labels placed in "textZone" sprites, where the label at list
 * index i sits in zone i, so the same index selects both. Selection is shown by setting the zone's
 * opacity and tracked in _selectedIndex, which is -1 when nothing is selected. The new, delete and
 * OK buttons open the name dialog, delete after confirmation, or make the selected profile
 * current, save it and pop the screen. When no profiles exist, the name dialog opens with Cancel
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProfilesScreen : Screen
{
    /// <summary>
    /// Upper limit on the number of profiles; AddLabel needs at least this many text zones.
    /// </summary>
    private const int _maxProfiles = 6;
    public Button m_btnNew;
    public Button m_btnOk;
    public Button m_btnDelete;
    public ColorPlane m_fade;

    private List<TextMesh> _lables = new List<TextMesh>();
    private List<Sprite> _textZones = new List<Sprite>();
    private int _selectedIndex = -1;

    public override void Start()
    {
        base.Start();

        // get textZones
        foreach (Sprite sprite in this.GetObjects<Sprite>())
        {
            if (sprite.name.Contains("textZone"))
            {
                _textZones.Add(sprite);

                sprite.onMouseClick += delegate(MouseResponder responder) 
                {
                    // Clicks only select a zone that holds a label, so empty zones are ignored.
                    if (responder.GetObject<TextMesh>(string.Empty) != null)
                    {
                        Select(_textZones.IndexOf(responder as Sprite));
                    }
                };
            }
        }

        // add listeners
        m_btnNew.onMouseClick += delegate(MouseResponder btnNew) 
        {
            if (_lables.Count < _maxProfiles)
            {
                if (_lables.Count == 0)
                {
                    // When there are no profiles yet, the dialog opens with Cancel disabled, so a
                    // name must be entered.
                    ShowNewProfileScreen(true);
                }
                else
                {
                    ShowNewProfileScreen(false);
                }
                
            }
            else
            {
                // At six profiles no dialog opens and a message is shown instead.
                MessageDialog.DoShow("message_dialog", Localization.GetString("profile_many_players"), null);
            }
        };

        m_btnDelete.onMouseClick += delegate(MouseResponder btnDelete) 
        {
            if (_lables.Count > 0 && _selectedIndex != -1)
            {
                RequestDialog<bool>.DoShow("yesno_dialog", delegate(RequestDialog<bool> dialog) 
                {
                    if (dialog.result)
                    {
                        DeleteLabel(_selectedIndex);
                        // After removal, the remaining labels shift down one place, so they are
                        // reparented to fill the zones from index 0 and stay aligned with their
                        // zone indexes.
                        ResortLables();
                        if (_lables.Count > 0)
                        {
                            Select(0);
                        }
                        else
                        {
                            Unselect();
                            NotificationCenter.Post("LastProfileDelete", this); 
                        }
                    }
                    // Runs whatever the answer was, so the last profile can never be left deleted
                    // without a new one being requested.
                    if (_lables.Count == 0)
                        ShowNewProfileScreen(true);
                },
                Localization.GetString("profile_want_delete")
                );
            }
        };

        m_btnOk.onMouseClick += delegate(MouseResponder btnOk) 
        {
            if (_selectedIndex == -1)
            {
                return;
            }

            Profile prevCurrent = Profiles.current;
            
            // The profile is found by the label's displayed text, which therefore doubles as the
            // profile key.
            Profiles.SetCurrent(_lables[_selectedIndex].text);
            Profiles.ApplyCurrent();
            NotificationCenter.Post("ProfileChoosed", this);

            Profiles.Save();
            
            Close();
        };

        // create all profiles
        foreach (string profileName in Profiles.GetProfileNames())
        {
            AddLabel(profileName);
        }

        // select a profile
        for (int i = 0; i < _lables.Count; i++)
        {
            if (Profiles.current != null && Profiles.current.name == _lables[i].text)
            {
                // AddLabel already selected each loaded label in turn; this moves the selection to
                // the label matching the current profile, if there is one.
                Select(i);
            }
        }

        // show a screen a new profile creation on first launch
        if (_lables.Count == 0)
        {
            ShowNewProfileScreen(true);
        }
    }

    /// <summary>
    /// Builds one label as a child of the zone with the same index, so index must be below
    /// _textZones.Count.
    /// </summary>
    private TextMesh CreateText(string text, int index, string fontName)
    {
        TextMesh tm = TextMeshExtensions.CreateTextMesh(text, fontName);
        tm.characterSize = 13.0f;
        tm.transform.parent = _textZones[index].transform;
        tm.transform.localPosition = new Vector3(0.0f, -6.0f, -1.0f);
        tm.renderer.sharedMaterial.color = new Color32(241, 234, 180, 255);

        return tm;
    }

    private void AddLabel(string text)
    {
        _lables.Add(CreateText(text, _lables.Count, "nrkis"));
        // Each added label becomes selected, which clears the highlight on the previous one.
        Select(_lables.Count - 1);

        Profiles.AddProfile(text, false);
    }

    private void DeleteLabel(int index)
    {
        Profiles.Remove(_lables[index].text);
        Object.DestroyImmediate(_lables[index].gameObject);
        _lables.RemoveAt(index);

        if (_lables.Count > 0)
        {
            // While any profiles remain, the first one becomes current.
            Profiles.SetCurrent(_lables[0].text);
        }
    }

    private void Select(int index)
    {
        if (_selectedIndex != -1)
        {
            _textZones[_selectedIndex].opacity = 0.0f;
        }

        _selectedIndex = index;
        _textZones[index].opacity = 1.0f;
    }

    private bool IsExistName(string name)
    {
        name = name.Trim();
        foreach (TextMesh tm in _lables)
        {
            // Comparison trims the candidate and ignores case, so " bob " matches an existing
            // "BOB".
            if (name.ToUpper() == tm.text.ToUpper())
            {
                return true;
            }
        }

        return false;
    }

    // just opens new profile screen
    private void ShowNewProfileScreen(bool isDisableCancel)
    {
        RequestDialog<string>.DoShow("newProfile", delegate(RequestDialog<string> dialog)
        {
            // An empty result means the dialog was cancelled, and nothing is added.
            if (dialog.result != string.Empty)
            {
                if (IsExistName(dialog.result))
                {
                    MessageDialog.DoShow("message_dialog", Localization.GetString("profile_name_taken"), null);
                }
                else
                {
                    AddLabel(dialog.result);
                }
            }
        }, 
        null,
         isDisableCancel);
    }

    private void Unselect()
    {
        if (_selectedIndex != -1)
        {
            _textZones[_selectedIndex].opacity = 0.0f;
            _selectedIndex = -1;
        }
    }

    private void ResortLables()
    {
        for (int i = 0; i < _textZones.Count; i++)
        {
            if (_lables.Count <= i)
                break;

            _lables[i].transform.parent = _textZones[i].transform;
            _lables[i].transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
        }
    }

    public override void OnResignTop()
    {
        FadeOut();
        base.OnResignTop();
    }

    public override void OnBecameTop()
    {
        FadeIn();
        base.OnBecameTop();
    }

    private void Close()
    {
        // ignoreMouse on the fade plane marks that closing has already started, so repeated OK
        // clicks or Escape presses pop the screen only once.
        if (m_fade != null && m_fade.ignoreMouse)
        {
            return;
        }
        
        if (m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }

        if (m_fade != null)
        {
            m_fade.ignoreMouse = true;
        }        

        m_btnDelete.Disable();
        m_btnNew.Disable();
        m_btnOk.Disable();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape acts as OK, which returns at once when no profile is selected.
            m_btnOk.onMouseClick(null);
        }
    }
}

/*
 * Turns a rotary dial into a number check. The handset must be lifted, which is possible only once
 * 16_phone has isolated the wire, and the 16_paper_cod number must be applied. Whichever of those
 * two tasks finishes second shows the digit zones and hooks DigitMouseDown to them. A drag turns
 * m_layerDisk one way only, down to the digit's limit angle, and releasing near that limit passes
 * the digit to ProceedDigit. ProceedDigit compares it with the next character of phoneNumber,
 * blinks the green lamp, and then advances, wins or sets an error key that stays until the lever
 * zone is clicked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene_16_zoom_phone : ZoomSceneWide
{
    #region Game State keys

    public const string GS_NUMBER_INPUT = "16_zoom_phone_number_input";
    public const string GS_TRUBKA_OUT = "16_zoom_phone_tribka_snyata";
    public const string GS_NOMER_PUT_ON_PHONE = "16_zoom_phone_number_put_on_phone";
	public const string GS_NUMBER_ENTERED = "16_zoom_phone_number_entered";

	/// <summary>
	/// Dialled digits are compared with this string one character at a time through indexDigit.
	/// </summary>
	private const string phoneNumber = "851733";
    #endregion
	[SerializeField] private ActiveZone[] m_zonesNumbers;
	[SerializeField] private ActiveZone m_zoneRoga;
	[SerializeField] private ActiveZone m_zoneTrubka;
	[SerializeField] private ActiveZone m_zoneTrubkaTip;
	[SerializeField] private ActiveZone m_zoneApplyNumber;
	[SerializeField] private Sprite m_layerDisk;
	[SerializeField] private Sprite m_layerNumber;
	[SerializeField] private CompositionSequence m_LampGreen5;
	[SerializeField] private CompositionSequence m_LampRed6;
	[SerializeField] private CompositionSequence m_Muraha2;
	[SerializeField] private CompositionSequence m_richagi3;
	[SerializeField] private CompositionSequence m_trubka4;

	/// <summary>
	/// Index of the next expected character of phoneNumber; only ResetPhone sets it back to 0.
	/// </summary>
	private int indexDigit;
    private TriggerTask m_trubkaTask;
    private ApplyToolTask m_numberTask;

	public override void Awake()
	{
        base.Awake();
		m_trubka4.Stop();
		m_LampGreen5.StopAndHide();
		m_LampRed6.StopAndHide();
		m_richagi3.StopAndHide();
		m_layerNumber.Hide();
		foreach (var item in m_zonesNumbers)
		{
			item.Hide();
		}
		m_zoneRoga.Hide();
        m_returnLocationID = "16_phone";
    }

    public override void Start()
    {
        base.Start();
		PlayRandomAnimation(m_Muraha2, new Vector2(4.2f, 12));

		ShowTipOnClick(m_zoneTrubkaTip, new string[] { "16_phone_not_wire_fixed" });

		m_trubkaTask = AddTriggerTask(m_zoneTrubka, delegate (Task task) {
			if (task.complete == false) {
				if (task.complete == false) {
				    AudioSystem.PlaySound("16/16_phone_pickup");
                }
				// Digit zones appear only once the number is applied as well; the null check
				// covers this callback running before m_numberTask is assigned below.
				if (m_numberTask != null && m_numberTask.complete) {
					foreach (var item in m_zonesNumbers) {
						item.Show();
						item.onMouseDown += DigitMouseDown;
					}
				}
				m_trubka4.Play();
				GameState.SetIfNot(GS_TRUBKA_OUT);
				m_zoneTrubka.Hide();
				// After the lift animation, the handset gives way to m_richagi3, the lever zone
				// and the green lamp; the complete branch sets the same result at once.
				m_trubka4.onFinish += delegate(CompositionSequence finish) {
					m_trubka4.StopAndHide();
					m_richagi3.Show();
					m_zoneRoga.Show();
					m_LampGreen5.ShowAndPlay();
				};
			} else {
				m_trubka4.Rewind(true);
				m_trubka4.Hide();
				m_richagi3.Show();
				GameState.SetIfNot(GS_TRUBKA_OUT);
				m_LampGreen5.ShowAndPlay();
			}
			ValidateLayers();
		});

		ShowTipOnClick(m_zoneApplyNumber, new string[] { "16_phone_not_have_number" });

		m_numberTask = AddApplyToolTask("16_paper_cod", m_zoneApplyNumber, delegate(Task task) {
			m_zoneApplyNumber.Hide();
			if (task.complete == false) {
				AudioSystem.PlaySound("16/16_sticker_on_phone");
            }
			GameState.SetIfNot(GS_NOMER_PUT_ON_PHONE);

			// Mirrors the handset callback: if the handset is already off, applying the number is
			// the second step and enables dialling.
			if (m_trubkaTask != null && m_trubkaTask.complete) {
				foreach (var item in m_zonesNumbers)
				{
					item.Show();
					item.onMouseDown += DigitMouseDown;
				}
			}
			m_layerNumber.Show();
		}, false);

		// Clicking the lever plays m_richagi3 and, at its end, clears the error and the dialled
		// progress so the number can be dialled from the start.
		m_zoneRoga.onMouseClick += delegate (MouseResponder click) {
			Debug.Log("click without detent");
			m_zoneRoga.Hide();
			m_richagi3.Play();
			m_richagi3.onFinish += delegate
			{
				ResetPhone();
				m_zoneRoga.Show();
			};
		};
		ValidateLayers();
    }

	public override void ValidateLayers()
	{
        base.ValidateLayers();

		// Uses 16_phone's isolated-wire key: before it, only the tip zone shows; after it, the
		// handset zone shows until the handset is off, and from then on the lever zone shows.
		m_zoneTrubkaTip.visible = GameState.Has("16_phone_wire_isolated") == false;
		m_zoneTrubka.visible = GameState.Has("16_phone_wire_isolated") && GameState.Has(GS_TRUBKA_OUT) == false;
		m_zoneRoga.visible = GameState.Has(GS_TRUBKA_OUT);
	}

	void DigitMouseDown(MouseResponder mr)
	{
		Vector2 start = m_layerDisk.transform.position;
		// Angles are measured by GetAngle around the disk centre and updated on every mouse move,
		// so each step rotates the disk by the mouse's angular change.
		float oldAngle = GetAngle(start, App.mousePosition2D);

		int digit = -1;
		int limitAngle = -1;

		bool entered = false;

		// Each digit zone has a stop angle; an unknown zone name leaves digit and limitAngle at -1
		// and plays no sound.
		switch (mr.name) {
			case "zone_number_1": digit = 1; limitAngle = 311; break;
			case "zone_number_2": digit = 2; limitAngle = 279; break;
			case "zone_number_3": digit = 3; limitAngle = 250; break;
			case "zone_number_4": digit = 4; limitAngle = 221; break;
			case "zone_number_5": digit = 5; limitAngle = 191; break;
			case "zone_number_6": digit = 6; limitAngle = 163; break;
			case "zone_number_7": digit = 7; limitAngle = 133; break;
			case "zone_number_8": digit = 8; limitAngle = 104; break;
			case "zone_number_9": digit = 9; limitAngle = 73; break;
			case "zone_number_0": digit = 0; limitAngle =  40; break;
		}

		if (digit >= 7 || digit == 0) {
		    AudioSystem.PlaySound("16/16_disc_forward_7890");
		} else if (digit >= 4) {
		    AudioSystem.PlaySound("16/16_disc_forward_456");
		} else if (digit >= 1) {
		    AudioSystem.PlaySound("16/16_disc_forward_123");
		}

		TrackMouse(delegate(Vector2 p1) {
			float newAngle = GetAngle(start, p1);
			float targetAngle = m_layerDisk.transform.eulerAngles.z + (newAngle - oldAngle);

			// A move applies only if it lowers the disk's z angle and keeps it above limitAngle,
			// so the disk turns one way and stops at the digit. entered becomes true within 5
			// degrees of the limit; for zone_number_5, that is once z falls below 196.
			if (targetAngle < m_layerDisk.transform.eulerAngles.z && targetAngle > limitAngle) {
			    m_layerDisk.transform.eulerAngles += new Vector3(0, 0, newAngle - oldAngle);
				entered = m_layerDisk.transform.eulerAngles.z - limitAngle < 5;

				if (entered) {
					Debug.Log("entered " + digit);
				}
			}

			oldAngle = newAngle;
		}, delegate(Vector2 p2) {
			if (digit >= 7 || digit == 0) {
			    AudioSystem.PlaySound("16/16_disc_back_7890");
			} else if (digit >= 4) {
			    AudioSystem.PlaySound("16/16_disc_back_456");
			} else if (digit >= 1) {
			    AudioSystem.PlaySound("16/16_disc_back_123");
			}

			// Only a drag that reached the stop counts; a shorter drag plays the return sound but
			// dials nothing.
			if (entered) ProceedDigit(digit);
			m_layerDisk.Rotate(719, 0.3f);
		});
	}

	/// <summary>
	/// For n above 1, digit becomes 2n-1, and the loop toggles the lamp digit+1 times, 0.05 seconds
	/// apart, giving n blinks. It ends visible unless the error key is set. Example: n=3 gives 5,
	/// and counter runs from 0 to 5 for six toggles; n=1 gives two toggles.
	/// </summary>
	private IEnumerator Blink(int digit)
	{
		int counter = 0;
		if (digit > 1)
		{
			digit = (digit * 2) - 1;
		}
		while (counter <= digit)
		{
			m_LampGreen5.visible = !m_LampGreen5.visible;
			Debug.Log(counter);
			counter++;
			yield return new WaitForSeconds(0.05f);
		}
		m_LampGreen5.visible = !GameState.Has("16_zoom_phone_error");
	}

	void ProceedDigit(int digit)
	{
		// Dialling 0 blinks ten times, but the comparison below still uses the character '0'.
		int n = digit == 0 ? 10 : digit;

		if (GameState.Has("16_zoom_phone_error") == false) StartCoroutine(Blink(n));

		// Once the error key is set, every digit goes to MakeError until ResetPhone. Example with
		// 851733: dialling 8 then 5 leaves indexDigit at 2, and dialling 2 next sets the error.
		if (GameState.Has("16_zoom_phone_error") == false && phoneNumber[indexDigit].Equals(digit.ToString()[0]))
		{
			Debug.Log("right number " + digit);
			if (indexDigit == phoneNumber.Length - 1)
			{
				Win();
			}
			else
			{
				indexDigit++;
			}
		}
		else
		{
			MakeError();
		}
	}

	private void MakeError()
	{
		GameState.Set("16_zoom_phone_error");
		m_LampRed6.ShowAndPlay();
		m_LampGreen5.Hide();
	}

	private void ResetPhone()
	{
		GameState.Remove("16_zoom_phone_error");
		indexDigit = 0;
		m_LampRed6.StopAndHide();
		m_LampGreen5.Show();
	}

	private void Win()
	{
		Debug.Log("Win!");
		// 16_phone reads this key to start the pirate sequence.
		GameState.Set(GS_NUMBER_ENTERED);
		Disable();
	}

	float GetAngle(Vector2 pos, Vector2 mp) {
		// Vector2.Angle gives 0 to 180 from straight up; mirroring the right half yields 0 to 360
		// counted counterclockwise, so a mouse directly left gives 90 and directly right gives
		// 270.
		float a = Vector2.Angle(mp-pos, new Vector2(0, 1));
		if (mp.x > pos.x) a = 360 - a;
		return a;
	}

	public override Vector2? GlobalHintCandidate()
	{
		// While an error shows, the hint points at the lever that resets it; once the handset is
		// off and the number applied, it points at the dial.
		if (GameState.Has("16_zoom_phone_error"))
			return m_zoneRoga.globalPos;

		if (GameState.Has(GS_TRUBKA_OUT) && m_numberTask.complete && !GameState.Has(GS_NUMBER_ENTERED))
			return m_layerDisk.globalPos;

        return base.GlobalHintCandidate();
    }
}

/*
 * Stores subtitles keyed by id and plays them back against accumulated time. Load reads either an
 * SRT-style byte stream (index line, "hh:mm:ss,mmm --> hh:mm:ss,mmm" line, text lines, blank
 * separator) or XML Subtitle elements with id, timeStart, timeEnd and text attributes; Save writes
 * the SRT form. Prepare must run after loading to line up the first entry. Update then fires
 * onSubtitleHide when the current entry ends and onSubtitleShow when the next one starts, walking
 * the entries in id order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

public class MovieSubtitles
{
	public class Subtitle
	{
		public int id = -1;

		public float startTime = -1f;

		public float endTime = -1f;

		public string text = string.Empty;

		public string audio = string.Empty;

		public Subtitle()
		{
		}

		public Subtitle(int _id, float _startTime, float _endTime, string _text)
		{
			id = _id;
			startTime = _startTime;
			endTime = _endTime;
			text = _text;
		}
	}

	/// <summary>
	/// Sorted by id, so playback follows id order rather than start time; a duplicate id makes Add
	/// throw.
	/// </summary>
	private SortedDictionary<int, Subtitle> m_subtitles = new SortedDictionary<int, Subtitle>();

	/// <summary>
	/// Shared cursor: Prepare and Update walk it to find the next entry, and MoveNext advances the
	/// same position, so calling MoveNext during playback skips an entry.
	/// </summary>
	private SortedDictionary<int, Subtitle>.Enumerator m_subtitlesEnumerator;

	private Subtitle m_currentSubtitle = null;

	private Subtitle m_nextSubtitle = null;

	/// <summary>
	/// Total seconds fed to Update, compared against each entry's startTime and endTime; Prepare
	/// does not reset it.
	/// </summary>
	private float m_currentTime = 0f;

	private Action<Subtitle> m_onSubtitleShow;

	private Action<Subtitle> m_onSubtitleHide;

	public Action<Subtitle> onSubtitleShow
	{
		get
		{
			return m_onSubtitleShow;
		}
		set
		{
			m_onSubtitleShow = value;
		}
	}

	public Action<Subtitle> onSubtitleHide
	{
		get
		{
			return m_onSubtitleHide;
		}
		set
		{
			m_onSubtitleHide = value;
		}
	}

	public void Update(float timeDelta)
	{
		m_currentTime += timeDelta;
		// Hide is checked before show. With the current entry ending at 3.0 and the next starting
		// at 3.5, reaching 3.2 hides and reaching 3.6 shows; jumping straight to 3.6 does both, in
		// that order.
		if (m_currentSubtitle != null && m_currentTime >= m_currentSubtitle.endTime)
		{
			if (m_onSubtitleHide != null)
			{
				m_onSubtitleHide(m_currentSubtitle);
			}
			m_currentSubtitle = null;
		}
		// If the next entry starts before the current one ends, it replaces the current one and no
		// hide callback runs for the old one.
		if (m_nextSubtitle != null && m_currentTime >= m_nextSubtitle.startTime)
		{
			m_currentSubtitle = m_nextSubtitle;
			// Only one entry is taken per call, so an entry whose start has already passed shows
			// on a later Update.
			m_nextSubtitle = ((!m_subtitlesEnumerator.MoveNext()) ? null : m_subtitlesEnumerator.Current.Value);
			if (m_onSubtitleShow != null)
			{
				m_onSubtitleShow(m_currentSubtitle);
			}
		}
	}

	public Subtitle MoveNext()
	{
		if (m_subtitlesEnumerator.MoveNext())
		{
			return m_subtitlesEnumerator.Current.Value;
		}
		return null;
	}

	/// <summary>
	/// Disposes the cursor; both Load overloads create a fresh one afterwards.
	/// </summary>
	public void Clear()
	{
		m_subtitles.Clear();
		m_subtitlesEnumerator.Dispose();
	}

	public void Add(Subtitle subtitle)
	{
		m_subtitles.Add(subtitle.id, subtitle);
	}

	/// <summary>
	/// Rewinds the cursor and loads the first entry as pending; with no entries, nothing is pending
	/// and Update never fires.
	/// </summary>
	public void Prepare()
	{
		m_subtitlesEnumerator = m_subtitles.GetEnumerator();
		m_currentSubtitle = null;
		m_nextSubtitle = null;
		if (m_subtitlesEnumerator.MoveNext())
		{
			m_nextSubtitle = m_subtitlesEnumerator.Current.Value;
		}
	}

	/// <summary>
	/// Reads fixed character positions: hours 0-1, minutes 3-4, seconds 6-7, milliseconds 9-11, and
	/// the end time from position 17 on. "00:01:02,500 --&gt; 00:01:05,250" gives start 62.5 and
	/// end 65.25; a shorter line throws.
	/// </summary>
	private void ParseTime(string time, out float start, out float end)
	{
		start = -1f;
		end = -1f;
		int num = int.Parse(time.Substring(0, 2));
		int num2 = int.Parse(time.Substring(3, 2));
		int num3 = int.Parse(time.Substring(6, 2));
		int num4 = int.Parse(time.Substring(9, 3));
		start = (float)num * 3600f + (float)num2 * 60f + (float)num3 + (float)num4 / 1000f;
		int num5 = int.Parse(time.Substring(17, 2));
		int num6 = int.Parse(time.Substring(20, 2));
		int num7 = int.Parse(time.Substring(23, 2));
		int num8 = int.Parse(time.Substring(26, 3));
		end = (float)num5 * 3600f + (float)num6 * 60f + (float)num7 + (float)num8 / 1000f;
	}

	public bool Load(byte[] subtitlesData)
	{
		Clear();
		if (subtitlesData == null || subtitlesData.Length < 1)
		{
			m_subtitlesEnumerator = m_subtitles.GetEnumerator();
			return false;
		}
		using (StreamReader streamReader = new StreamReader(new MemoryStream(subtitlesData)))
		{
			string text = string.Empty;
			// True while the next line is expected to be an entry's index.
			bool flag = true;
			Subtitle subtitle = null;
			while ((text = streamReader.ReadLine()) != null)
			{
				if (flag)
				{
					// A non-numeric index line throws; so does a second consecutive blank line,
					// since it is read as an index.
					int num = int.Parse(text);
					flag = false;
					subtitle = new Subtitle();
					text = streamReader.ReadLine();
					if (text != null)
					{
						ParseTime(text, out subtitle.startTime, out subtitle.endTime);
						subtitle.id = num;
					}
					// The entry is added even when the file ends before its timing line, keeping
					// times of -1.
					m_subtitles.Add(num, subtitle);
				}
				else if (text == string.Empty || text.Length == 0)
				{
					flag = true;
				}
				else
				{
					// Several text lines in one entry are joined with newlines.
					if (subtitle.text.Length > 0)
					{
						subtitle.text += "\n";
					}
					subtitle.text += text;
				}
			}
		}
		m_subtitlesEnumerator = m_subtitles.GetEnumerator();
		return true;
	}

	/// <summary>
	/// Expects Subtitle child elements; a missing id, timeStart, timeEnd or text attribute throws,
	/// and a duplicate id throws from Add.
	/// </summary>
	public bool Load(XmlNode subtitlesNode)
	{
		Clear();
		if (subtitlesNode == null)
		{
			return false;
		}
		XmlNodeList xmlNodeList = subtitlesNode.SelectNodes("Subtitle");
		for (int i = 0; i < xmlNodeList.Count; i++)
		{
			XmlNode xmlNode = xmlNodeList[i];
			Subtitle subtitle = new Subtitle();
			subtitle.id = int.Parse(xmlNode.Attributes.GetNamedItem("id").Value);
			// float.Parse uses the invariant culture's decimal separator. A missing attribute
			// throws.
			subtitle.startTime = float.Parse(xmlNode.Attributes.GetNamedItem("timeStart").Value, CultureInfo.InvariantCulture);
			subtitle.endTime = float.Parse(xmlNode.Attributes.GetNamedItem("timeEnd").Value, CultureInfo.InvariantCulture);
			subtitle.text = xmlNode.Attributes.GetNamedItem("text").Value;
			m_subtitles.Add(subtitle.id, subtitle);
		}
		m_subtitlesEnumerator = m_subtitles.GetEnumerator();
		return true;
	}

	/// <summary>
	/// Splits seconds into hh:mm:ss,mmm. For example, 3725.5 gives 62 total minutes, 1 hour, 2
	/// minutes, 5 seconds and 500 ms, written as "01:02:05,500".
	/// </summary>
	public static void WriteTime(StreamWriter writer, float time)
	{
		int num = (int)Math.Floor(time / 60f);
		int num2 = num / 60;
		int num3 = (int)Math.Floor(time - (float)(num * 60));
		int value = (int)Math.Round((time - (float)(num * 60) - (float)num3) * 1000f);
		writer.Write("{0:d2}:{1:d2}:{2:d2},{3:d3}", num2, num % 60, num3, value);
	}

	/// <summary>
	/// Writes each entry in id order in the layout that ParseTime and Load read back, overwriting
	/// any existing file.
	/// </summary>
	public void Save(string fileName)
	{
		StreamWriter streamWriter = new StreamWriter(fileName, false, Encoding.UTF8);
		foreach (KeyValuePair<int, Subtitle> item in m_subtitles)
		{
			streamWriter.WriteLine(item.Value.id);
			WriteTime(streamWriter, item.Value.startTime);
			streamWriter.Write(" --> ");
			WriteTime(streamWriter, item.Value.endTime);
			streamWriter.WriteLine(string.Empty);
			streamWriter.WriteLine(item.Value.text);
			streamWriter.WriteLine(string.Empty);
		}
		streamWriter.Flush();
		streamWriter.Close();
	}

	/// <summary>
	/// True while an entry is still waiting to start.
	/// </summary>
	public bool IsNextSubtitleExist()
	{
		return m_nextSubtitle != null;
	}
}

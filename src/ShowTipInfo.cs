/*
 * Cycles through a fixed list of tip strings, returning them in order and wrapping back to the
 * first after the last.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowTipInfo
{
    private int m_index = 0;
    private int m_count = 0;

    private List<string> m_tips;

    public ShowTipInfo(string[] tips)
    {
        m_index = 0;
        m_count = tips.Length;
        m_tips = new List<string>(tips);
    }

    public int count
    {
        get { return m_count; }
    }

    public int index
    {
        get { return m_index; }
        set { m_index = value; }
    }

    public List<string> tips
    {
        get { return m_tips; }
    }

    public string GetNext()
    {
        // With three tips, calls return tips 0, 1, 2, then 0 again; index can be set from outside
        // to resume at another tip.
        if (m_count == 1)
        {
            return m_tips[0];
        }
        string ret = m_tips[m_index];
        ++m_index;
        if (m_index >= m_count)
        {
            m_index = 0;
        }
        return ret;
    }
}

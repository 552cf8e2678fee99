/*
 * Lights a lamp on a grid cell when switched on and tracks whether it counts as won. A red lamp
 * needs more than one joined hook in m_joined_hooks to show its second light, count as won and
 * stop taking clicks; any other lamp wins as soon as it is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class mg27_lamps : GameElement
{
    [SerializeField]
    private Sprite[] m_lights;
    [SerializeField]
    private bool m_redLamp = false;
    
    private bool m_swiched = false;
   

    public bool winSwich { get; private set; }
  
    public bool swiched{
        get
        {
            return m_swiched;
        }
        set
        {
            // A red lamp with zero or one joined hook shows only its first light and leaves
            // winSwich unchanged. Switching off hides every light and clears winSwich.
            if (value)
            {
                m_lights[0].Show();
                if (m_redLamp && m_joined_hooks.Count > 1)
                {
                    m_lights[0].Hide();
                    m_lights[1].Show();
                    winSwich = true;
                    ignoreMouse = true;
                }
                else if(m_redLamp==false)
                {
                    winSwich = true;
                }
            }
            else
            {
                foreach (var light in m_lights)
                {
                    light.Hide();
                }
                winSwich = false;
            }
            m_swiched = value;
        }
    }
    [SerializeField]
    private int m_Xpos = -1;
    [SerializeField]
    private int m_Ypos = -1;

    public Point posOnMap
    {
        get
        {
            return new Point(m_Xpos, m_Ypos);
        }
    }
    public List<mg27_elhook> m_joined_hooks = new List<mg27_elhook>();


    public override void Awake()
    {
        base.Awake();
    }
    public void Start()
    {
        winSwich = false;
        swiched = false;

    }

    
}

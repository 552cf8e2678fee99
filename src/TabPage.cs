/*
 * Pairs a tab's button with the page container it shows, both assigned in the inspector.
 */
using UnityEngine;

public class TabPage : MonoBehaviourEx
{
    [SerializeField] Button m_button = null;
    [SerializeField] GameContainer m_page = null;
    
    
    public GameContainer page { get { return m_page; } }

    public Button button { get { return m_button; } }
}

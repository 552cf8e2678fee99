/*
 * Manages a set of tab pages. Start gathers the TabPage objects, hides each page, wires its button
 * to ShowTab and activates the first page at once. ShowTab switches with a fade, while ActivateTab
 * switches instantly. Both record the selected index and raise onSelecting.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TabControll : MonoBehaviourEx
{

    protected List<TabPage> m_pages;
    public System.Action<TabPage> onSelecting;
	
	[SerializeField] protected int m_selectedTabIndex = -1;
    public int SelectedIndex
    {
        get
        {
            return m_selectedTabIndex;
        }
    }

    public TabPage SelectedTab
    {
        get
        {
            return (m_selectedTabIndex != -1) ? m_pages[m_selectedTabIndex] : null;
        }
    }

    public int TabCount
    {
        get
        {
            return m_pages.Count;
        }
    }

    private void Start()
    {
        // Pages added later through AddTabPage go after these, so indexes follow this initial
        // order.
        m_pages = GetObjects<TabPage>(false);
        foreach (var page in m_pages)
        {
            InitTabPage(page);
        }
        if (m_pages.Count > 0)
        {
            ActivateTab(m_pages[0]);
        }
    }
    
    void InitTabPage(TabPage tabPage)
    {
        // Pages start hidden, and only the selected one is shown by ActivateTab or ShowTab.
        tabPage.page.Hide();
        // The lambda captures the page, not its index, so the button still selects the right tab
        // after earlier pages are removed.
        tabPage.button.onMouseClick += (MouseResponder responder) => {
            ShowTab(tabPage);
        };
    }

    public void AddTabPage(TabPage tabPage)
    {
        InitTabPage(tabPage);
        m_pages.Add(tabPage);
    }

    public TabPage GetTabPage(int index)
    {
        return m_pages[index];
    }

    public TabPage GetTabPage(TabPage tabPage)
    {
        return m_pages[m_pages.IndexOf(tabPage)];
    }

    public TabPage GetTabPage(string tabPageName)
    {
        return m_pages.Find(tab => tab.name == tabPageName);
    }

    /// <summary>
    /// Removing a page adjusts m_selectedTabIndex so it keeps pointing at the same page, or sets it
    /// to -1 when the selected page itself is removed.
    /// </summary>
    public void RemoveAt(int index) 
    {
        m_pages.RemoveAt(index);
        if (m_selectedTabIndex == index) m_selectedTabIndex = -1;
        else if (m_selectedTabIndex > index) m_selectedTabIndex--;
    }

    public void Remove(TabPage tabPage)
    {
        int i = m_pages.IndexOf(tabPage);
        if (i >= 0) RemoveAt(i);
    }

    public void Remove(string tabPageName)
    {
        int i = m_pages.FindIndex(tab => tab.name == tabPageName);
        if (i >= 0) RemoveAt(i);
    }

    public int IndexOf(TabPage page) 
    {
        return m_pages.IndexOf(page);
    }

	protected virtual void ShowTabImp(int index) 
	{
        if (m_selectedTabIndex != -1)
        {
            // The previous page only fades out and stops taking mouse input; it is not hidden
            // here.
            m_pages[m_selectedTabIndex].page.FadeOut();
            m_pages[m_selectedTabIndex].page.ignoreMouse = true;
        }
        // Show comes before FadeIn so the page is visible while it fades.
        m_pages[index].page.Show();
        m_pages[index].page.FadeIn();
    }
	
    public void ShowTab(int index) 
    {
        // Selecting the current tab again does nothing, and onSelecting is not raised.
        if (m_selectedTabIndex == index) return;


        ShowTabImp(index);

        m_selectedTabIndex = index;
        
        // onSelecting fires after the index is updated, so handlers that read SelectedIndex see
        // the new tab.
        if (onSelecting != null) onSelecting(m_pages[index]);
    }
    
    public void ShowTab(TabPage tabPage)
    {
        ShowTab(m_pages.IndexOf(tabPage));
    }
    
    public void ShowTab(string tabPageName)
    {
        ShowTab(m_pages.FindIndex(tab => tab.name == tabPageName));
    }
    
    public void ActivateTab(int index) 
    {
        if (m_selectedTabIndex == index) return;

        if (m_selectedTabIndex != -1) m_pages[m_selectedTabIndex].page.Hide();
        // Opacity is set to 1 directly because no fade runs here; for example, a page left faded
        // out by ShowTab comes back fully opaque.
        m_pages[index].page.opacity = 1;
        m_pages[index].page.Show();

        
        m_selectedTabIndex = index;
        
        if (onSelecting != null) onSelecting(m_pages[index]);
    }
    
    public void ActivateTab(TabPage tabPage)
    {
        ActivateTab(m_pages.IndexOf(tabPage));
    }
    
    public void ActivateTab(string tabPageName)
    {
        ActivateTab(m_pages.FindIndex(tab => tab.name == tabPageName));
    }
}

/*
 * Task for finding a tool, or one numbered piece of it when the name has a "#" suffix. It starts
 * complete if the tool exists and, for pieces, the piece tag is already in GameState. Otherwise a
 * click on the trigger runs the inherited start/complete/end sequence, and the end step waits
 * until the current Scene finishes its tool-found screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AnimatedFindToolTask : AnimatedTask
{
    private GameElement m_trigger;
    
    private string m_toolName = string.Empty;
    private int m_pieceID = -1;
    
    private GameObject m_refObject;
    private string m_tag;
    
    public AnimatedFindToolTask(string toolName, GameObject refObject, GameElement aTrigger) : base(toolName + "_fnd")
    {
        m_trigger = aTrigger;
        m_toolName = toolName;
        
        // For "lamp#2" the task name stays "lamp#2_fnd", while the tool name becomes "lamp" and
        // the piece id becomes 2; a non-numeric suffix makes int.Parse throw.
        if (m_toolName.Contains("#")) {
            string[] partes = m_toolName.Split(new char[] {'#'});
            m_toolName = partes[0];
            m_pieceID = int.Parse(partes[1]);
        }
        
        m_refObject = refObject;
        
        Tool tool = Tools.Get(m_toolName);
        
        if(tool != null && (m_pieceID == -1 || GameState.Has(tag))) {
            complete = true;
        }
        else
        {
            aTrigger.onMouseClick += OnTriggerClick;
        }
    }
    
    
    public GameObject reference
    {
        get { return m_refObject; }
        set { m_refObject = value; }
    }

    public GameElement trigger
    {
        get { return m_trigger; }
    }
    
    public string toolName {
        get { return m_toolName; }
    }
    
    /// <summary>
    /// Computed once and then cached. Piece ids above zero use PieceFoundTag, so "lamp" with 2
    /// gives "lamp#_p2_fnd"; ids of -1 or 0 fall back to the task name.
    /// </summary>
    public string tag {
        get {
            if (m_tag == null) {
                if (m_pieceID > 0)
                {
                     m_tag = PieceFoundTag(m_toolName, m_pieceID);
                }
                else {
                    m_tag = name;
                }
            }
            
            return m_tag;
        }
    }
    
    public static string PieceFoundTag(string toolName, int pieceID)
    {
        return toolName + "#_p" + pieceID + "_fnd";
    }

	
    protected override void Complete()
    {
        // Base completion runs only when there is no inventory panel or DropActiveTool(true, true)
        // returns false.
        if(!InventoryPanel.instance || !InventoryPanel.instance.DropActiveTool(true, true))
        {
            base.Complete();
        }
    }

    protected override System.Collections.IEnumerator StartExecution()
    {
        if(m_startCoroutine != null)
        {
            yield return App.instance.StartCoroutine(m_startCoroutine);
        }

        Complete();

        Scene currentScene = App.screenStack.Top() as Scene;
        if (currentScene)
        {
            // The end coroutine is started without being awaited, unlike in the base sequence.
            currentScene.onToolFoundScreenFinish += delegate()
            {
                if(m_endCoroutine != null)
                {
                    App.instance.StartCoroutine(m_endCoroutine);
                }
            };
        }
        else if(m_endCoroutine != null)
        {
            App.instance.StartCoroutine(m_endCoroutine);
        }
    }
}

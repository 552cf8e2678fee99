/*
 * Base component that adds freezing, optional manual updating, a lazily added action manager,
 * timer-driven calls and child lookup helpers. Per-frame work goes into DoUpdate, which Update
 * calls only while the component is neither frozen nor set to manual update; with manualUpdate
 * set, the caller must call DoUpdate itself. Timers are separate Timer components added to the
 * same GameObject. Invoke and InvokeRepeating route through these timers to a reflection lookup by
 * method name.
 */
using UnityEngine;
using System.Reflection;
using System;
using System.Collections.Generic;



public class MonoBehaviourEx : MonoBehaviour {

    [SerializeField]
    private bool m_manualUpdate;
    private bool m_frozen;
    public bool frozen { get { return m_frozen; } }

    
    public virtual void OnFreeze() { }
    public virtual void OnUnFreeze() { }

    public Actions.ActionManager actionManager { 
        get {
            // Adds an ActionManager to this GameObject on first access, so reading the property
            // can change the object.
            Actions.ActionManager am = GetComponent<Actions.ActionManager>();
            if(am == null)
                am = gameObject.AddComponent<Actions.ActionManager>();

            return am;
        }
    }

    public void Freeze() {
        // Freeze and UnFreeze act only on a change of state, so repeated calls fire OnFreeze or
        // OnUnFreeze once.
        if (!m_frozen) {
            m_frozen = true;
            OnFreeze();
        }
    }
    public void UnFreeze() {
        if (m_frozen) {
            m_frozen = false;
            OnUnFreeze();
        }
    }

    // -- Update
    public bool manualUpdate {
        set { m_manualUpdate = value;}
        get { return m_manualUpdate;}
    }

    public virtual void DoUpdate(float timeDelta) { }

    void Update()
    {
        if (!m_frozen && !m_manualUpdate)
        {
            DoUpdate(Time.deltaTime);
        }
    }

    public virtual void WillDestroy() {
        // Freezing here stops Update from calling DoUpdate from now on.
        Freeze();
    }
    public virtual void Detach()
    {
        transform.parent = null;
    }

    public virtual void Destroy()
    {
        // Passes the GameObject to the static Object.Destroy, so the whole object goes, not just
        // this component.
        Destroy(gameObject);
    }

    // -- Action
    public Actions.Action RunAction(Actions.Action action) {
        return RunAction(action, gameObject);
    }
    public Actions.Action RunAction(Actions.Action action, GameObject target) {
        Actions.ActionManager am = gameObject.GetComponent<Actions.ActionManager>();
        if (am == null)
            am = gameObject.AddComponent<Actions.ActionManager>();

        // The action runs against target, but the manager lives on this GameObject; the same
        // action instance is returned.
        am.RunAction(action, target);
        return action;
    }

    public static T GetComponentInChild<T> (GameObject parent, string childName) where T : Component
    {
        if (parent == null)
            return null;

        // Only direct children are searched; a child with the right name but no T is passed over,
        // and the search continues.
        foreach (Transform t in parent.transform) {
            if (t.name == childName) {
                T obj = t.GetComponent<T>();
                if (obj != null)
                    return obj;
            }
        }

        return null; 
    }

    public T GetComponentInChild<T>(string childName) 
        where T : Component
    {
        foreach (Transform t in transform)
        {
            if (t.name == childName)
            {
                T obj = t.GetComponent<T>();
                if (obj != null)
                    return obj;
            }
        }

        return null;
    }

    public GameObject GetObjectInChild (string childName){
        foreach (Transform t in transform) {
            if (t.name == childName)
                return t.gameObject;
        }

        return null;
    }

    public List<T> GetObjects<T>(bool searchRecursively = false) 
		where T : Component
	{
        return ComponentExtensions.GetObjects<T>(this, searchRecursively);
    }

	public T GetObject<T> (string name = "", bool searchRecursively = false)
        where T : Component
	{
        return ComponentExtensions.GetObject<T>(this, name, searchRecursively);
    }

	public GameObject GetChild (string name, bool searchRecursively = false)
	{
		return ComponentExtensions.GetChild (this, name, searchRecursively);
	}


    public Timer AddTimer(float time, Action<Timer> callback) {
		return AddTimer(time, callback, false);
	}
	public Timer AddTimer(float time, Action<Timer> callback, bool cyclic) {
        // Each call adds a new Timer component to this GameObject.
        Timer timer = gameObject.AddComponent<Timer>();
        timer.Init(time, callback, cyclic);
        return timer;
    }

    // -- Invoke 
    public void Invoke(string methodName, float time) {
        // Schedules the named method through a Timer; the method is looked up by reflection only
        // when the timer fires.
        AddTimer(time, t => { DoInvoke(methodName); });
    }

    private void DoInvoke(string methodName) {
        Type type = GetType();
        // The first lookup covers public and non-public methods of the runtime type. It does not
        // return private methods of base classes, so the loop walks up the base types looking for
        // non-public ones. The method found is invoked with no arguments.
        MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
        type = type.BaseType;

        while (method == null && type != null) {
            method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
            type = type.BaseType;
        }

        if (method != null) {
            method.Invoke(this, null);
        } else {
            Debug.Log("failed to call " + methodName + " for " + name + " (" + GetType() + ")");
        }
    }

    public void InvokeRepeating(string methodName, float time) {
        // Passing cyclic true makes the Timer call the method every time period.
        AddTimer(time, t => { DoInvoke(methodName); }, true);
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate) {
        // The first call waits time, then schedules a cyclic Timer at repeatRate.
        AddTimer(time, t => { DoInvoke(methodName); InvokeRepeating(methodName, repeatRate); });
    }

    public GameObject Root
    {
        get
        {
            Transform transform = this.transform;

            while (transform.parent != null)
            {
                transform = transform.parent;
            }

            return transform.gameObject;
        }
    }

}

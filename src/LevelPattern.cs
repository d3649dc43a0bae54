/*
 * Builds one pooled level segment from a configuration. LoadPattern attaches the pattern under the
 * manager's instance parent and names it. It then places the end marker and spawns each configured
 * element as a pooled child. Each element is created unconditionally or only after winning a
 * percentage roll, and receives its saved parameters. Init must run first because it creates the
 * element list that LoadPattern, AddPatternElement and Desactivate use. Desactivate hands the
 * spawned children back to the pool and empties the list. The end marker is created lazily under
 * the pattern whenever it is missing.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class LevelPattern : PoolableObject
{

    /// <summary>
    /// Marks where the segment ends; endPosition reports its world position and endLocalPosition
    /// sets it relative to the pattern.
    /// </summary>
    public Transform endTransform;

    private List<GameObject> patternElements;

    public Vector3 startPosition
    {
        get
        {
            return _transform.localPosition;
        }
    }

    public Vector3 endPosition
    {
        get
        {
            // A marker created here sits at local zero, so until LoadPattern sets it the end
            // coincides with the pattern's own origin.
            if ( endTransform == null )
            {
                Debug.Log("endTransform of LevelPattern is null, creating it");
                GameObject go = new GameObject();
                endTransform = go.transform;
                endTransform.name = "EndPosition";
                endTransform.parent = _transform;
                endTransform.localPosition = Vector3.zero;
            }
            return endTransform.position;
        }
    }

    private Vector3 endLocalPosition
    {
        get
        {
            if ( endTransform == null )
            {
                Debug.Log("endTransform of LevelPattern is null, creating it");
                GameObject go = new GameObject();
                endTransform = go.transform;
                endTransform.name = "EndPosition";
                endTransform.parent = _transform;
                endTransform.localPosition = Vector3.zero;
            }
            return endTransform.localPosition;
        }
        set
        {
            if ( endTransform == null )
            {
                Debug.Log("endTransform of LevelPattern is null, creating it");
                GameObject go = new GameObject();
                endTransform = go.transform;
                endTransform.name = "EndPosition";
                endTransform.parent = _transform;
                endTransform.localPosition = Vector3.zero;
            }
            endTransform.localPosition = value;
        }
    }

    public string patternName
    {
        get;
        private set;
    }

    /// <summary>
    /// Reports 0 instead of failing when Init has not yet created the list.
    /// </summary>
    public int patternElementsCount
    {
        get
        {
            if (patternElements != null)
                return patternElements.Count;
            return 0;
        }
    }
    // Use this for initialization
    public override void Init(string __gameObjectReferencedName)
    {
        base.Init(__gameObjectReferencedName);
        // A fresh list on each Init, so elements from an earlier pooled use are not carried over.
        patternElements = new List<GameObject>();
    }

    public override void Activate()
    {
        base.Activate();

        // Re-attaches the end marker so it moves with the pattern after reactivation.
        if ( endTransform != null )
            endTransform.parent = _transform;
    }

    public override void Desactivate()
    {
        base.Desactivate();

        foreach (GameObject go in patternElements)
        {
            // Only elements still parented to this pattern go back to the pool, while every entry
            // is dropped from the list.
            if (go != null && go.transform.parent == _transform)
            {
                GameObjectPoolManager.manager.DestroyGameObject(go);
            }
        }
        patternElements.Clear();

    }

    public void LoadPattern(LevelPatternManager.LevelPatternConfig lpc)
    {
        // Reparents before the elements are spawned, so their local placements resolve inside the
        // manager's container.
        _transform.parent = LevelPatternManager.manager.patternInstancesParent;

        patternName = lpc.name;



        _gameObject.name = patternName;
        // Goes through the lazy setter, so a missing marker is created before being moved.
        endLocalPosition = lpc.endPatternLocalPosition;

        foreach (LevelPatternManager.LevelPatternConfigElement cle in lpc.elements)
        {
            //Check Chance
            if (!cle.useApparitionChance || (cle.percentOfApparitionChance >= UnityEngine.Random.value*100f))
            {

                GameObject go = GameObjectPoolManager.manager.CreateNewInstanceOf(
                    cle.ID,
                    cle.localPosition,
                    cle.localEulerAngles,
                    cle.localScale,
                    _transform);

                patternElements.Add(go);

                go.name = cle.name;

                // Parameters are applied only to spawned objects that carry a PoolableObject
                // component.
                PoolableObject po = PoolableObject.GetComponentIn(go);
                if (po != null)
                {
                    po.LoadParameters(cle.parameters);
                }
            }
        }
    }

    public void AddPatternElement(GameObject go)
    {
        if (go != null)
        {
            // Parenting here lets Desactivate later return this object to the pool with the
            // spawned ones.
            go.transform.parent = this._transform;
            patternElements.Add(go);
        }
    }

    public static new LevelPattern GetComponentIn(GameObject go)
    {
        return go.GetComponent<LevelPattern>();
    }

}

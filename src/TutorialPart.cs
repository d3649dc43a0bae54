/*
 * A pooled tutorial piece with an info trigger and a success trigger, reacting only to the
 * chicken's trigger collider. Entering the info trigger asks TutorialManager to show the tutorial
 * named by tutorialId, and entering the success trigger reports it passed. Init wires both
 * handlers. LoadParameters and SaveParameters round-trip the id and both trigger local positions
 * through a string dictionary using invariant culture.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

using TutorialID = TutorialManager.TutorialID;
using System.Globalization;

public class TutorialPart : PoolableObject
{
    public TutorialManager.TutorialID tutorialId;
    public ColliderMessageDelegate triggerInfo;
    public ColliderMessageDelegate triggerSuccess;

    public Transform triggerInfoTranform
    {
        get
        {
            return  triggerInfo._transform;
        }
    }

    public Transform triggerSuccessTranform
    {
        get
        {
            return triggerSuccess._transform;
        }
    }


    /// <summary>
    /// Register OnEnter callbacks of triggers
    /// </summary>
    /// <param name="__gameObjectReferencedName"></param>
    public override void Init(string __gameObjectReferencedName)
    {
        base.Init(__gameObjectReferencedName);
        // Both trigger references must be set before Init, since their delegates are subscribed
        // here.
        triggerInfo.onTriggerEnterDelegate += OnTriggerInfoEnter;
        triggerSuccess.onTriggerEnterDelegate += OnTriggerSuccessEnter;
    }

    public override void LoadParameters(Dictionary<string, string> parameters)
    {
        base.LoadParameters(parameters);

        string s;

        //--Tutorial Id--
        if (parameters.ContainsKey("tutorialId"))
        {
            // Enum.Parse throws on a name that is not a TutorialID member. When the key is absent,
            // tutorialId keeps its current value.
            tutorialId = (TutorialID)Enum.Parse(typeof(TutorialID), parameters["tutorialId"]);
        }
        else
        {
            Debug.LogWarning("No tutorialId for component");
        }

        //--Trigger info
        s = "triggerInfoTranform";
        // All three axis keys are required, and a partial set leaves the trigger where it was.
        if (parameters.ContainsKey(s + "LocalPositionX") && parameters.ContainsKey(s + "LocalPositionY") && parameters.ContainsKey(s + "LocalPositionZ"))
        {
            // Invariant culture means "1.5" parses the same on any machine locale, matching the
            // strings written by SaveParameters.
            triggerInfoTranform.localPosition =  new Vector3(float.Parse(parameters[s+"LocalPositionX"], CultureInfo.InvariantCulture), float.Parse(parameters[s+"LocalPositionY"], CultureInfo.InvariantCulture), float.Parse(parameters[s+"LocalPositionZ"], CultureInfo.InvariantCulture));
        }
        else
        {
            Debug.LogWarning("No "+s+" informations for component");
        }

        //--trigger success
        s = "triggerSuccessTranform";
        if (parameters.ContainsKey(s + "LocalPositionX") && parameters.ContainsKey(s + "LocalPositionY") && parameters.ContainsKey(s + "LocalPositionZ"))
        {
            triggerSuccessTranform.localPosition = new Vector3(float.Parse(parameters[s+"LocalPositionX"], CultureInfo.InvariantCulture), float.Parse(parameters[s+"LocalPositionY"], CultureInfo.InvariantCulture), float.Parse(parameters[s+"LocalPositionZ"], CultureInfo.InvariantCulture));
        }
        else
        {
            Debug.LogWarning("No "+s+" informations for component");
        }

    }

    public override Dictionary<string, string> SaveParameters()
    {
        Dictionary<string, string> parameters = base.SaveParameters();

        // Dictionary.Add throws if the base result already holds this key.
        parameters.Add("tutorialId", tutorialId.ToString());

        string s;


        //--Info trigger
        s = "triggerInfoTranform";
        // Keys such as "triggerInfoTranformLocalPositionX" are built from the prefix and must
        // match the spelling that LoadParameters expects.
        parameters.Add(s + "LocalPositionX", triggerInfoTranform.localPosition.x.ToString(CultureInfo.InvariantCulture));
        parameters.Add(s + "LocalPositionY", triggerInfoTranform.localPosition.y.ToString(CultureInfo.InvariantCulture));
        parameters.Add(s + "LocalPositionZ", triggerInfoTranform.localPosition.z.ToString(CultureInfo.InvariantCulture));

        //--Succes trigger
        s = "triggerSuccessTranform";
        parameters.Add(s + "LocalPositionX", triggerSuccessTranform.localPosition.x.ToString(CultureInfo.InvariantCulture));
        parameters.Add(s + "LocalPositionY", triggerSuccessTranform.localPosition.y.ToString(CultureInfo.InvariantCulture));
        parameters.Add(s + "LocalPositionZ", triggerSuccessTranform.localPosition.z.ToString(CultureInfo.InvariantCulture));


        return parameters;
    }


    public void OnTriggerInfoEnter(Collider other)
    {
        // Other colliders entering the trigger are ignored.
        if (other == GameManager.manager.chickenTriggerCollider)
        {
            TutorialManager.manager.ShowTutorialIfNeeded(tutorialId);
        }
    }

    public void OnTriggerSuccessEnter(Collider other)
    {
        // The same tutorialId is used here as for the info trigger, linking the hint to its
        // completion.
        if (other == GameManager.manager.chickenTriggerCollider)
        {
            TutorialManager.manager.TutorialPassed(tutorialId);
        }
    }

}

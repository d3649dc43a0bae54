/*
 * Sets the chicken's running values from XML setups, one per mutant, each filling in any values it
 * lacks from a default setup. Awake loads every setup by name and assigns the default mutant to
 * all eight body parts. It then takes each part's mutant setup and copies the variables tagged
 * with that part into the matching float fields by reflection. SetStructure can change a part's
 * mutant, but values are only copied during Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

using System;
using System.Xml;
using System.Globalization;

public class CharacterSetup : MonoBehaviour
{
    public enum BODYPART
    {
        none,
        body,
        leggs,
        tail,
        wings,
        neck,
        eyes,
        beak,
        crest
    };

    public string defaultMutant;
    public TextAsset xmlDefaultSetup;
    public TextAsset[] xmlSetups;

    public static CharacterSetup manager;

    public Dictionary<BODYPART, string> dicoStructure = new Dictionary<BODYPART, string>();

    public Dictionary<string, Setup> dicoSetups = new Dictionary<string, Setup>();

    // running parameter
    public float horizontalNormalSpeed;
    public float horizontalSlowSpeed;
    public float timeBeforeMaintainTouchSpeedUpChicken;
    public float lerpSpeedForSpeedOfChicken;
    public float jumpingHeight;
    public float crouchingDuration;
    public float crouchingDownSpeed;
    public float chickenAcceleration;
    public float chickenDeceleration;
    public float maxSpeedForChicken;
    public float gravity;
    public float mudSlowDownSpeedValue;
    public float mudSlowDownSpeedValueWhenAccelerating;
    public float mudMinSpeed;

    public class Variable
    {
        public string name;
        public BODYPART bodyPart;
        public float value;

        public Variable(string name, string bodyPart, float value)
        {
            this.name = name;
            // Matches the text against enum names from body to crest; an unmatched or differently
            // cased name leaves bodyPart as none, so the variable is never applied.
            for (int i = 1; i <= 8; i++)
            {
                if (((BODYPART)i).ToString().Equals(bodyPart))
                {
                    this.bodyPart = (BODYPART)i;
                    break;
                }
                this.bodyPart = BODYPART.none;
            }
            this.value = value;
        }

    }

    [Serializable]
    public class Setup
    {
        
        public string name;

        public Dictionary<string, Variable> dicoVariables = new Dictionary<string, Variable>();

        public Setup()
        {
            dicoVariables = new Dictionary<string,Variable>();
        }

        public void LoadSetup(string xml, string defaultXml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlDocument xmlDefaultDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            xmlDefaultDoc.LoadXml(defaultXml);

            XmlNode xmlRoot = xmlDoc.FirstChild;
            XmlNode xmlDefaultRoot = xmlDefaultDoc.FirstChild;

            name = xmlRoot.Attributes["name"].Value;
            // The default document decides which variables exist. For each child tag, the setup's
            // first element with that tag wins, else the default element is used; e.g. if a setup
            // lacks gravity, gravity keeps the default's bodyPart and value.
            foreach (XmlNode child in xmlDefaultRoot.ChildNodes)
            {
                XmlNodeList children = xmlDoc.GetElementsByTagName(child.Name);
                if (children != null && children.Count > 0)
                {
                    // The chosen element needs both bodyPart and value attributes; a missing one
                    // throws.
                    dicoVariables.Add(child.Name, new Variable(child.Name, children[0].Attributes["bodyPart"].Value, float.Parse(children[0].Attributes["value"].Value, CultureInfo.InvariantCulture)));
                }
                else
                {
                    dicoVariables.Add(child.Name, new Variable(child.Name, child.Attributes["bodyPart"].Value, float.Parse(child.Attributes["value"].Value, CultureInfo.InvariantCulture)));
                }
            }
        }
    }

    void Awake()
    {
        if (!manager)
        {
            manager = this;
        }
		
        // Order matters: AffectVariables reads both the loaded setups and the part structure.
        LoadSetup();
        InitStructure(defaultMutant);
        AffectVariables();
    }

    internal void LoadSetup()
    {
        for (int i = 0; i < xmlSetups.Length; i++)
        {
            Setup setup = new Setup();
            setup.LoadSetup(xmlSetups[i].text, xmlDefaultSetup.text);
            // Adding a second setup with the same name throws and stops Awake.
            dicoSetups.Add(setup.name, setup);
        }
    }

    public void SetStructure(BODYPART bodyPart, string name)
    {
        dicoStructure[bodyPart] = name;
    }

    internal void InitStructure(string name)
    {
        dicoStructure = new Dictionary<BODYPART, string>();
        for (int i = 1; i <= 8; i++)
        {
            dicoStructure.Add((BODYPART)i, name);
        }
    }

    void AffectVariables()
    {
        foreach (KeyValuePair<BODYPART, string> element in dicoStructure)
        {
            // Throws if the part's mutant name has no loaded setup.
            Setup setup = dicoSetups[element.Value];

            foreach( KeyValuePair<string, Variable> variable in setup.dicoVariables)
            {
                if (variable.Value.bodyPart.Equals(element.Key))
                {
                    // The variable name must match a float field declared on this class itself;
                    // otherwise InvokeMember throws.
                    GetType().InvokeMember(variable.Key, BindingFlags.SetField | BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, this, new object[] { variable.Value.value });
                }
            }
        }
    }
}

/*
 * Fetches remote parameters once at start and applies them to the game. The request appends a
 * formatted query to the base URL, carrying platform, app, version, language, device identifier
 * and a hash of that identifier. A reply with the expected root tag is parsed as XML. The alert
 * title and message raise a native alert, and an in-game message is stored for other code to show.
 * Once AccessoriesManager is ready, each child with a positive integer value is granted as
 * credits, DNA, reward packages or item quantities.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameParameters : MonoBehaviour {
    
    public string urlGameParametersRequest;
    public string formatStringGameParametersRequest;
    public string hmacMd5Key;
    
    public static GameParameters manager;
    
    public bool displayMsgInGame = false;
    public string textToDisplayInGame = string.Empty;
    
    #region Monobehaviour Functions
    void Awake() {
        if (!manager) {
            manager = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }
    #endregion
    
    /// <summary>
    /// Clears the in-game message state; Start calls it before the fetch begins.
    /// </summary>
    void Init() {
        displayMsgInGame = false;
        textToDisplayInGame = string.Empty;
    }
    
    string stringGameParametersRequest {
        get {
            // Fills placeholders 0 to 8 of the format string. Platform, app name and version
            // appear twice, followed by the language, the identifier and the identifier's hash.
            return string.Format(
                formatStringGameParametersRequest,
                AppSettings.manager.plateformName,
                AppSettings.manager.appName,
                AppSettings.manager.appVersion,
                AppSettings.manager.plateformName,
                AppSettings.manager.appName,
                AppSettings.manager.appVersion,
                LANG.manager.lang,
                AppSettings.manager.UDID,
                getMd5Hash(hmacMd5Key, AppSettings.manager.UDID)
            );
        }
    }
    
    IEnumerator FetchParameters() {
        WWW www = new WWW(urlGameParametersRequest + stringGameParametersRequest);
        // Suspends the coroutine until the download finishes. If there is an error or no root tag,
        // the reply is ignored.
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.text.Contains("<GARLEZO>")) {
            Debug.Log("Fetched GAME Parameters: " + www.text);
            
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(www.text);
            System.Xml.XmlNodeList rootList = xmlDoc.GetElementsByTagName("GARLEZO");
            // Only the first element with the root tag is used. Its named children are looked up
            // below and are null when absent.
            System.Xml.XmlNode root = rootList[0];
            
            System.Xml.XmlNode nodeAlertTitle = root["ALERT_TITLE"];
            System.Xml.XmlNode nodeAlertMsg = root["ALERT_MSG"];
            System.Xml.XmlNode nodeInGameMsg = root["INGAME_MSG"];
            
            // The alert appears only when both the title and the message are present and
            // non-empty.
            if (nodeAlertTitle != null && !string.IsNullOrEmpty(nodeAlertTitle.InnerText) &&
                nodeAlertMsg != null && !string.IsNullOrEmpty(nodeAlertMsg.InnerText)
                ) {
                EtceteraAndroid.showAlert(nodeAlertTitle.InnerText, nodeAlertMsg.InnerText, "OK");
            }
            
            if (nodeInGameMsg != null && !string.IsNullOrEmpty(nodeInGameMsg.InnerText)
                ) {
                displayMsgInGame = true;
                textToDisplayInGame = nodeInGameMsg.InnerText;
            }
            
            // Yielding resumes on the next frame, so the grants wait until the accessories are
            // ready.
            while (!AccessoriesManager.manager.isReady) {
                yield return true;
            }
            
            foreach (System.Xml.XmlNode node in root) {
                int val;
                // Children whose text is not a positive integer, such as the message nodes, are
                // skipped. A CREDITS child of 50 adds 50 through the credits property, which
                // raises its change event.
                if (int.TryParse(node.InnerText, out val) && val > 0) {
                    #region DNA and credits
                    if (node.Name == "CREDITS") {
                        CreditsManager.manager.credits += val;
                    } else if (node.Name == "ADN") {
                        CreditsManager.manager.dnaStrand += val;
                    #endregion
                    
                    #region Xtras
                    } else if (   node.Name.Contains("PACKAGE")) {
                        // Grants val rewards. BIG is tested before MEDIUM and SMALL, so a name
                        // containing several of them gets the first match.
                        for (int i = 0; i < val; i++) {
                            if (node.Name.Contains("BIG")) {
                                RewardManager.manager.GiveBigReward();
                            } else if (node.Name.Contains("MEDIUM")) {
                                RewardManager.manager.GiveMediumReward();
                            } else if (node.Name.Contains("SMALL")) {
                                RewardManager.manager.GiveSmallReward();
                            }
                        }
                    } else {
                        // Any other name adds val to the quantity of that name in BonusManager,
                        // CreditsManager, AccessoriesManager and UpgradeManager alike.
                        BonusManager.manager.SetQuantity(node.Name, BonusManager.manager.GetQuantity(node.Name) + val);
                        if (node.Name.Contains("SKIP_MISSION") && val > 0) {
                            // SKIP_MISSION_1 to SKIP_MISSION_3 also skip the current mission in
                            // slots 0 to 2. Other names containing SKIP_MISSION only gain
                            // quantity.
                            switch (node.Name) {
                                case "SKIP_MISSION_1":
                                    MissionsManager.manager.SkipCurrentMission(0);
                                    break;
                                case "SKIP_MISSION_2":
                                    MissionsManager.manager.SkipCurrentMission(1);
                                    break;
                                case "SKIP_MISSION_3":
                                    MissionsManager.manager.SkipCurrentMission(2);
                                    break;
                            }
                        }
                        CreditsManager.manager.SetQuantity(node.Name, CreditsManager.manager.GetQuantity(node.Name) + val);
                        AccessoriesManager.manager.SetQuantity(node.Name, AccessoriesManager.manager.GetQuantity(node.Name) + val);
                        UpgradeManager.manager.SetQuantity(node.Name, UpgradeManager.manager.GetQuantity(node.Name) + val);
                    }
                    #endregion
                }
            }
        }
    }
    
    void Start() {
        Init();
        StartCoroutine(FetchParameters());
    }
    
    public string getMd5Hash(string key, string input){
        MD5.MD5 md5 = new MD5.MD5();
        md5.init();    
        
        // Hashes the input, an underscore and the key in that order, so "abc" and "k" hash
        // "abc_k". The digest is returned as a hex string.
        string bytesAsString = input + "_" + key;
        md5.update( bytesAsString.ToCharArray(), (ulong)bytesAsString.Length );
        md5.md5final();
        return md5.toHexString();
    }
}

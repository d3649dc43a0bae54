/*
 * Stores named on/off flags in PlayerPrefs as 1 or 0, under the flag name prefixed with "FLAG_",
 * through one instance kept across scene loads.
 */
using UnityEngine;

public class FlagsManager : MonoBehaviour {
    
    public static FlagsManager manager;
    
    #region Monobehaviour functions
    void Awake() {
        if (!manager) {
            manager = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }
    #endregion
    
    public bool DoesFlagExist(string flagName) {
        return PlayerPrefs.HasKey("FLAG_" + flagName);
    }
    
    public bool IsFlagUp(string flagName) {
        // Reading a missing flag creates it as down, so DoesFlagExist returns true afterwards.
        if (!PlayerPrefs.HasKey("FLAG_" + flagName))
            SetFlag(flagName, false);
        return PlayerPrefs.GetInt("FLAG_" + flagName) == 1;
    }

    public void SetFlag(string flagName, bool value) {
        PlayerPrefs.SetInt("FLAG_" + flagName, value ? 1 : 0);
    }

    public void DeleteFlag(string flagName) {
        PlayerPrefs.DeleteKey("FLAG_" + flagName);
    }
}

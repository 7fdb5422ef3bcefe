/*
 * Exposes scene-skip flags, a button delay, a player name and debug stats and timings through a
 * static reference assigned when the component awakes.
 */
using UnityEngine;

public class AutoClick : MonoBehaviour {

    public static AutoClick autoClick { get; private set; }

    public bool skipLoginScene, skipLobbyScene, skipLeagueScene, skipModeScene, skipReadyScene, isDebugMode;
    public float btnDelay = 0.9f;

    public string playerName = "player";
    
    public int debugHP = 500;
    public int debugSP = 250;

    public float debugBoxOpenTime = 1f;
    public float debugBoxRegenTime = 4f;

    void Awake(){
        // Any later-awakening instance replaces this reference.
        autoClick = this;
    }
}

/*
 * Inspector values for survival mode: record key name, music and minimum enemy level.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class SurvivalSettings : MonoBehaviour {

    public ObscuredString SurvivalRecorsString = "SurvivalRecord";
    public AudioClip SurvivalMusic;
    public int SurvivalEnemyMinimumLevel;
}

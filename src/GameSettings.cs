/*
 * Process-wide unlock flags, false at start, stored as ObscuredBool values from the anti-cheat
 * library.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class GameSettings {

	public static ObscuredBool PremiumVersion = false;
	public static ObscuredBool AllUpgradesOpened = false;
	public static ObscuredBool AllTanksOpened = false;
	public static ObscuredBool AllLevelsOpened = false;
}

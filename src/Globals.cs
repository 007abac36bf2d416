/*
 * Shared constants: virtual and world screen heights, plus the SD/HD screen-height threshold.
 */
using UnityEngine;

public static class Globals
{
	// Defaults to 1536
	public const float VIRTUAL_HEIGHT = 1536f;

	// Defaults to 20
	public const float SCREEN_HEIGHT = 20f;

	/// <summary>
	/// Half of SCREEN_HEIGHT, which is 10.
	/// </summary>
	public static float SCREEN_TOP_POS = SCREEN_HEIGHT / 2;

	public static int MAX_SCREEN_HEIGHT_FOR_SD_ASSETS = 1024;

}

using UnityEngine;
using System.Collections;

/// <summary>
/// The end page. The battle hands over the stage's result before the page's scene is loaded.
/// </summary>
public class EndPageCtr : MonoBehaviour {
	public static int stage;
	public static int killNum;
	public static float castleLifeRatio;
	public static float time;
	public static bool isBossStage;
	
	public static void SetData(int stage, int killNum, float castleLifeRatio, float time, bool isBossStage)
	{
		EndPageCtr.stage = stage;
		EndPageCtr.killNum = killNum;
		EndPageCtr.castleLifeRatio = castleLifeRatio;
		EndPageCtr.time = time;
		EndPageCtr.isBossStage = isBossStage;
	}
}

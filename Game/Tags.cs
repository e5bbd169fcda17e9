/// <summary>
/// Holds string constants for the whole game: the keys of the parameters passed to a tween, and the
/// tag names of GameObjects. The fields are static, so code reads them through the class name,
/// without any Tags instance or component in the scene.
/// </summary>
public class Tags: UnityEngine.MonoBehaviour{
	/**
		Nombres de los parámetros que se pueden pasar a un tween
	*/
	public static string ITWEEN_NAME = "name";
	public static string ITWEEN_POSITION = "position";
	public static string ITWEEN_TIME = "time";
	public static string ITWEEN_EASETYPE = "easeType";
	public static string ITWEEN_AMOUNT = "amount";
	public static string ITWEEN_IGNORE_TIMESCALE = "ignoretimescale";
	public static string ITWEEN_SCALE = "scale";
	public static string ITWEEN_DELAY = "delay";
	public static string ITWEEN_PATH = "path";
	public static string ITWEEN_ONSTART = "onstart";
	public static string ITWEEN_ONSTART_TARGET = "onstarttarget";
	public static string ITWEEN_ONUPDATE = "onUpdate";
	public static string ITWEEN_ONCOMPLETE = "onComplete";
	public static string ITWEEN_ONCOMPLETE_TARGET = "oncompletetarget";
	public static string ITWEEN_X = "x";
	public static string ITWEEN_Y = "y";
	public static string ITWEEN_Z = "z";
	public static string ITWEEN_ROTATION = "rotation";
	public static string ITWEEN_ISLOCAL = "isLocal";
	public static string ITWEEN_SPACE = "space";

	/**
		Tags de los diferentes GameObjects del juego
	*/
	public static string TAG_DRAGON = "Dragon";
	/// <summary>
	/// Each tag string must match a tag defined in the Unity project exactly, since Unity compares
	/// tags by exact string.
	/// </summary>
	public static string TAG_ENEMY = "Enemy";
	public static string TAG_SOLDIERS = "Soldiers";
}

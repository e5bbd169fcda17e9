/*
 * Base class giving each subclass T a static instance, found in the scene on first access and
 * cached until an instance is destroyed.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{

    protected static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
            }
            return _instance;
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

}

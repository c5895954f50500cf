using UnityEngine;

/// <summary>
/// The T in the scene, made on a new GameObject when there is none.
/// </summary>
public class Singleton<T> where T : MonoBehaviour
{
	public static T Instance
	{
		get
		{
			T instance = Object.FindObjectOfType<T>();
			if (instance == null)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}
}

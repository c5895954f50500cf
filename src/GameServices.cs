/*
 * Keeps one GameServices object alive across scene loads; any later copy destroys its own
 * GameObject in Awake.
 */
using UnityEngine;

public class GameServices : MonoBehaviour
{
    private static GameServices Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.transform.gameObject);
        }
        else
        {
            Destroy(this.transform.gameObject);
        }
    }
}

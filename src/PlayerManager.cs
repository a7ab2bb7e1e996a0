/*
 * Keeps one PlayerCount that persists across scene loads. Instance looks up the manager in the
 * scene the first time it is used.
 */
using System.Linq;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    static PlayerManager _instance;
    public int PlayerCount = 1;

    public static PlayerManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (PlayerManager)FindObjectOfType(typeof(PlayerManager));
            }

            return _instance;
        }
    }

    void Awake()
    {
        // The count includes this object, so a second manager destroys itself and the persisting
        // one keeps its count.
        if (FindObjectsOfType<PlayerManager>().Count() > 1)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void AddPlayer()
    {
        ++PlayerCount;
    }

    public void RemovePlayer()
    {
        --PlayerCount;
    }
}

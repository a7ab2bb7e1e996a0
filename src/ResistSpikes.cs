/*
 * Start and Update are both empty, so the component runs no logic itself.
 */
using UnityEngine;

public class ResistSpikes : MonoBehaviour 
{

    void Start () 
    {
		
	}
	
	void Update () 
    {
		
	}
}

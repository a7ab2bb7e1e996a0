/*
 * Closes the application on the first frame this component updates.
 */
using UnityEngine;

public class Quit : MonoBehaviour
{
    private void Update()
    {
        Application.Quit();
    }
}

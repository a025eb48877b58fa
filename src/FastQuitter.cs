/*
 * On the first Escape press, logs QUIT and asks the application to quit; later presses are
 * ignored.
 */
using UnityEngine;

public class FastQuitter : MonoBehaviour
{
    bool quitting;
    void Update()
    {
        if (!quitting)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                print("QUIT");
                quitting = true;
                Application.Quit();
            }
        }
    }

}

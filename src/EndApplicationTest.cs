/*
 * Quits the application once Escape has been held for escapeHoldTreshold seconds, counting in
 * FixedUpdate and restarting from zero whenever the key is released.
 */
using UnityEngine;

public class EndApplicationTest : MonoBehaviour
{
    [SerializeField] private float escapeHoldTreshold = 1f;

    private float escapeHoldPassedTime = 0f;
    private void FixedUpdate()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            if (escapeHoldPassedTime >= escapeHoldTreshold)
            {
                Debug.Log("Closing Application.");
                Application.Quit();
            }
            escapeHoldPassedTime += Time.deltaTime;
        } 
        else {
            escapeHoldPassedTime = 0f;
        }
    }
}

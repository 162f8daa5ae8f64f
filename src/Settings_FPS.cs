/*
 * Each frame, sets target frame rate and physics step length from FPS and FixedTimestep, scaled by
 * Time.timeScale.
 */
using UnityEngine;

public class Settings_FPS : MonoBehaviour
{
    public int FPS;
    public int FixedTimestep;

    void Update()
    {
        Application.targetFrameRate = Mathf.RoundToInt(FPS * Time.timeScale);
        Time.fixedDeltaTime = 1f / (FixedTimestep * Time.timeScale);
    }
}

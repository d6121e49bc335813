/*
 * Loads the scene named in the Inspector whenever SwitchToScene is called, such as from a UI
 * button event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSwitcher : MonoBehaviour
{
    [Tooltip("目标场景名称 / Target scene name")]
    public string targetSceneName = "SampleScene";
    
    public void SwitchToScene()
    {
        Debug.Log("切换到场景: " + targetSceneName);
        // Any exception from loading is logged with a Build Settings hint instead of propagating.
        try
        {
            SceneManager.LoadScene(targetSceneName);
        }
        catch (System.Exception e)
        {
            Debug.LogError("加载场景失败，请检查Build Settings中是否添加了该场景: " + e.Message);
        }
    }
}

using UnityEngine;

public class count_down : MonoBehaviour
{
    [Header("倒计时设置 / Countdown Settings")]
    [Tooltip("剩余时间（秒） / Seconds left")]
    public float timeLeft = 60f;

    // Update is called once per frame
    void Update()
    {
        // 随时间减少，最少到0
        timeLeft = Mathf.Max(timeLeft - Time.deltaTime, 0f);
    }

    // 增加时间（例如变形奖励） / Adds seconds, e.g. the shape change bonus
    public void AddTime(float seconds)
    {
        timeLeft += seconds;
    }
}

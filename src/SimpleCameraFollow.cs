/*
 * Keeps the camera at a fixed offset from a target, found by the Player tag if none is set, and
 * turns that offset about the world Z axis in 90-degree steps. While a step runs, LateUpdate eases
 * the angle and ignores new requests. Otherwise it only re-places the camera, which always ends
 * aimed at the target.
 */
using UnityEngine;

public class SimpleCameraFollow : MonoBehaviour
{
    [SerializeField] private Vector3 offset = new Vector3(0f, 5f, -5f);
    public float rotationSpeed = 5f;
    public KeyCode rotateKey = KeyCode.R;
    
    private float currentRotationAngle = 0f;
    private bool isRotating = false;
    private float targetRotationAngle = 0f;

    public Transform target;


    void Start()
    {
        // 如果没有指定目标，尝试在场景中找到Player
        if (target == null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                target = player.transform;
            }
            else
            {
                Debug.LogWarning("没有找到目标角色，请在Inspector中手动设置Target");
            }
        }
        
        // 初始化摄像机位置
        if (target != null)
        {
            UpdateCameraPosition();
        }
    }

    void LateUpdate()
    {
        if (target == null)
            return;
            
        // 检测旋转输入
        if (Input.GetKeyDown(rotateKey) && !isRotating)
        {
            StartRotation();
        }
        
        // 平滑旋转到目标角度
        if (isRotating)
        {
            HandleRotation();
        }
        else
        {
            // 更新摄像机位置
            UpdateCameraPosition();
        }
    }

    private void StartRotation()
    {
        // 每次按下旋转键，增加90度
        targetRotationAngle = currentRotationAngle + 90f;
        
        // 保持在0-360度之间
        if (targetRotationAngle >= 360f)
        {
            // From 270 the next target is 360, stored as 0. LerpAngle takes the shortest way, so
            // the camera still turns forward by 90 degrees.
            targetRotationAngle = 0f;
        }
        
        isRotating = true;
    }
    
    /// <summary>
    /// Each frame closes the fraction rotationSpeed*deltaTime of the remaining gap. For example,
    /// 5*0.02 = 0.1 covers 9 of 90 degrees in the first frame, and the steps shrink toward the end.
    /// </summary>
    private void HandleRotation()
    {
        // 平滑过渡到目标角度
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, targetRotationAngle, rotationSpeed * Time.deltaTime);
        
        // 更新摄像机位置
        UpdateCameraPosition();
        
        // 如果接近目标角度，停止旋转
        if (Mathf.Abs(Mathf.DeltaAngle(currentRotationAngle, targetRotationAngle)) < 0.5f)
        {
            // Snapping drops the last half degree, so the next step starts from an exact multiple
            // of 90.
            currentRotationAngle = targetRotationAngle;
            isRotating = false;
        }
    }

    private void UpdateCameraPosition()
    {
        if (target == null)
            return;
            
        // 建立围绕Z轴旋转的基向量
        Quaternion rotation = Quaternion.Euler(0f, 0f, currentRotationAngle);
        
        // 计算相对于角色的旋转后偏移
        Vector3 rotatedOffset = rotation * offset;
        
        // 设置摄像机位置
        transform.position = target.position + rotatedOffset;
        
        // 保持摄像机面向目标
        transform.LookAt(target.position);
    }
    
    // 添加公共方法，使得其他脚本可以控制旋转
    public void Rotate90Degrees()
    {
        if (!isRotating)
        {
            StartRotation();
        }
    }
    
    // 获取当前旋转角度
    public float GetCurrentRotationAngle()
    {
        return currentRotationAngle;
    }

}

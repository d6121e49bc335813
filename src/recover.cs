/*
 * Restores the starting sprite and collider mesh once the sprite has differed from the one seen in
 * Start for recoverTime seconds. The timer only grows while the sprite differs and is zeroed
 * whenever it matches, so brief changes are forgotten. Restoring also unlocks a mask_centre on
 * this object and clears isScrew on the one set in the Inspector.
 */
using UnityEngine;

public class recover : MonoBehaviour
{
    public float recoverTime = 5f; // 保持离开状态5秒后自动复原
    [Header("复原设置 / Recover Settings")]
    [Tooltip("复原所需时间（秒） / Time to recover in seconds")]
    public mask_centre mask_Centre;
    
    Mesh originalMesh;
    Material[] originalMaterials;
    Sprite originalSprite;
    [SerializeField] float timer; // 记录物体偏移的时间
    
    SpriteRenderer mySpriteRenderer;
    MeshCollider myMeshCollider;
    mask_centre maskCentreScript;

    void Start()
    {
        mySpriteRenderer = GetComponent<SpriteRenderer>();
        myMeshCollider = GetComponent<MeshCollider>();
        if (myMeshCollider != null)
        {
            originalMesh = myMeshCollider.sharedMesh;
        }
        maskCentreScript = GetComponent<mask_centre>();
        
        if (mySpriteRenderer != null)
        {
            
            originalSprite = mySpriteRenderer.sprite;
        }
    }
    void Update()
    {
        // A SpriteRenderer on this object is needed, since it is read every frame.
        if (mySpriteRenderer.sprite != originalSprite)
        {
            Debug.Log("Start timer");
            timer += Time.deltaTime;
            if (timer >= recoverTime)
            {
                RecoverToOriginal();
            }
        }
        else
        {
            timer = 0f;
        }
    }

    void RecoverToOriginal()
    {
        Debug.Log("正在复原为初始状态...");
        

        
        if (myMeshCollider == null)
        {
            myMeshCollider = GetComponent<MeshCollider>();
        }
        if (myMeshCollider != null)
        {
            myMeshCollider.sharedMesh = originalMesh;
            if (GetComponent<Rigidbody>() != null)
            {
                // Unity requires a convex MeshCollider on a non-kinematic Rigidbody, so convex is
                // turned on when a Rigidbody is present.
                myMeshCollider.convex = true; 
            }
        }
        
        
        if (maskCentreScript != null)
        {
            maskCentreScript.ResetLock(); // 访问mask_centre脚本的方法来解锁状态
        }

        mySpriteRenderer.sprite = originalSprite;
        mask_Centre.isScrew = false;
        timer = 0f;
        

    }
}

/*
 * Swaps this object's sprite for the sprite of an object it touches, through either a physics
 * collision or a trigger contact, and adds bonus time to a countdown on each swap. Awake publishes
 * the component through a static field. Start makes sure the needed renderers exist and locates
 * the countdown. The contact handlers filter what they touch and then hand its sprite to
 * ChangeSprite. ChangeSprite may set a lock that blocks further swaps until ResetLock clears it.
 */
using UnityEngine;

public class mask_centre : MonoBehaviour
{
    /// <summary>
    /// Awake overwrites this with each new mask_centre, so with several in a scene the one that
    /// woke last is the one exposed.
    /// </summary>
    public static mask_centre instance;

    public bool isScrew;

    [Header("变形设置 / Shape Change Settings")]
    [Tooltip("是否启用碰撞变形功能 / Enable shape change on collision")]
    public bool enableShapeChange = true;
    
    [Tooltip("倒计时脚本引用（如果为空会自动查找） / Reference to count_down script")]
    public count_down countDownScript;
    
    [Header("时间奖励设置 / Time Bonus Settings")]
    [Tooltip("每次变形增加的时间（秒） / Time bonus per shape change")]
    public float timeBonus = 5f;
    
    [Tooltip("是否同时更新物理碰撞体形状 / Update collider shape to match new mesh")]
    public bool updateColliderShape = true;
    
    [Tooltip("是否在变形一次后锁定形状（防止后续碰撞再次改变形状，例如碰到地面） / Lock shape after first change")]
    public bool lockAfterChange = true;
    
    [Tooltip("是否同时复制材质 / Copy material from collided object")]
    public bool updateMaterial = true;
    
    // 标记形状是否已经改变过
    private bool isShapeLocked = false;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Clearing the lock lets the next qualifying contact swap the sprite again and grant another
    /// time bonus.
    /// </summary>
    public void ResetLock()
    {
        isShapeLocked = false;
    }

    // 缓存组件引用
    private MeshFilter myMeshFilter;
    private MeshRenderer myMeshRenderer;
    private SpriteRenderer mySpriteRenderer;

    private void Start()
    {
        // Any missing MeshFilter, MeshRenderer or SpriteRenderer is added here, so this object
        // always ends Start with one of each.
        myMeshFilter = GetComponent<MeshFilter>();
        if (myMeshFilter == null)
        {
             myMeshFilter = gameObject.AddComponent<MeshFilter>();
        }
        
        myMeshRenderer = GetComponent<MeshRenderer>();
        if (myMeshRenderer == null)
        {
            myMeshRenderer = gameObject.AddComponent<MeshRenderer>();
        }

        mySpriteRenderer = GetComponent<SpriteRenderer>();
        if (mySpriteRenderer == null)
        {
            mySpriteRenderer = gameObject.AddComponent<SpriteRenderer>();
        }

        // 自动查找倒计时脚本
        if (countDownScript == null)
        {
            // The search runs only once, in Start; if no count_down exists, the field stays null
            // and sprite swaps grant no time.
            countDownScript = FindObjectOfType<count_down>();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log("collide!!!!!!!"+collision);
        // The log above still prints for every contact, but once disabled or locked nothing else
        // happens.
        if (!enableShapeChange || isShapeLocked) return;

        // 获取碰撞对象的网格
        GameObject collidedObject = collision.gameObject;
        // Objects tagged GuDing never change the mask, whatever components they carry.
        if (collision.gameObject.tag =="GuDing") return;
        MeshFilter meshFilter = collidedObject.GetComponent<MeshFilter>();
        
        // On the collision path, the other object needs a MeshFilter with a mesh and also a
        // SpriteRenderer before its sprite is taken; lacking either, the contact is ignored.
        if (meshFilter != null && meshFilter.sharedMesh != null)
        {
            if (updateMaterial)
            {
                MeshRenderer meshRenderer = collidedObject.GetComponent<MeshRenderer>();
                if (meshRenderer != null)
                {
                    Material[] newMaterials = meshRenderer.sharedMaterials;
                }
            }

            if (collision.gameObject.GetComponent<SpriteRenderer>() == null) return;
            ChangeSprite(collision.gameObject.GetComponent<SpriteRenderer>().sprite);
        }
    }
    
    private void OnTriggerEnter(Collider collision)
    {
        Debug.Log("Trigger!!!!!!!"+collision);
        if (!enableShapeChange || isShapeLocked) return;

        // 获取碰撞对象的网格
        GameObject collidedObject = collision.gameObject;
        if (collision.gameObject.tag =="GuDing") return;
        
        MeshFilter meshFilter = collidedObject.GetComponent<MeshFilter>();
        
        if (meshFilter != null && meshFilter.sharedMesh != null)
        {
            if (updateMaterial)
            {
                MeshRenderer meshRenderer = collidedObject.GetComponent<MeshRenderer>();
                if (meshRenderer != null)
                {
                    Material[] newMaterials = meshRenderer.sharedMaterials;
                }
            }
        }

        // The trigger path checks only for a SpriteRenderer, since the sprite swap sits outside
        // the mesh check; any trigger not tagged GuDing that has one supplies its sprite.
        if (collision.gameObject.GetComponent<SpriteRenderer>() == null) return;
        Debug.Log(collision.gameObject.GetComponent<SpriteRenderer>().sprite);
        ChangeSprite(collision.gameObject.GetComponent<SpriteRenderer>().sprite);
    }

    private void ChangeShape(Mesh newMesh, Material[] newMaterials)
    {
        myMeshFilter.sharedMesh = newMesh;
        Debug.Log("已变形为: " + newMesh.name);

        if (updateMaterial && newMaterials != null && myMeshRenderer != null)
        {
            Material material = new Material(Shader.Find("Standard"));
            material.color = newMaterials[0].color;
            myMeshRenderer.sharedMaterials = new Material[] { material };
        }

        if (lockAfterChange)
        {
            isShapeLocked = true;
        }

        // 给予时间奖励
        if (countDownScript != null)
        {
            countDownScript.AddTime(timeBonus);
        }

        if (updateColliderShape)
        {
            UpdateCollider(newMesh);
        }
    }
    
    private void ChangeSprite(Sprite newSprite)
    {
        gameObject.GetComponent<SpriteRenderer>().sprite = newSprite;
        // This requires an Animator on the same object. Disabling it stops the Animator from
        // driving this object after the swap.
        GetComponent<Animator>().enabled = false;
        
        if (lockAfterChange)
        {
            // With lockAfterChange on, the first contact swaps the sprite and every later contact
            // returns at the lock check until ResetLock runs.
            isShapeLocked = true;
        }

        // 给予时间奖励
        if (countDownScript != null)
        {
            // The bonus is added once per swap: with timeBonus at its default of 5 and
            // lockAfterChange off, three qualifying contacts add 15 seconds.
            countDownScript.AddTime(timeBonus);
        }
    }

    private void UpdateCollider(Mesh newMesh)
    {
        // 如果是 MeshCollider，直接更新
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        if (meshCollider == null)
        {
            // 移除其他碰撞器，添加 MeshCollider
            Collider[] existingColliders = GetComponents<Collider>();
            foreach(var col in existingColliders) 
            {
                if(!(col is MeshCollider)) Destroy(col);
            }
            meshCollider = gameObject.AddComponent<MeshCollider>();
        }

        meshCollider.sharedMesh = newMesh;
        
        // 如果物体有 Rigidbody，需要确保 MeshCollider 是凸包或者不需要绑定 Transform (Unity新版支持非凸Mesh碰撞体在Rigidbody上，旧版需要凸包)
        if (GetComponent<Rigidbody>() != null)
        {
            meshCollider.convex = true; // 简化处理，确保兼容性
        }
    }

    private void Update()
    {
    }
}

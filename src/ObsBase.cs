/*
 * Drives one pooled obstacle through its life: Init readies a reused instance from its data item,
 * Update moves it forward each frame while it is live, and OnTrigger ends it when the ball hits
 * it. Component references (the renderer on the first child, the collider, the rigidbody and the
 * effect child) are looked up on first access and cached. On a hit the payout is computed, a sound
 * plays, the battle UI and a floating price label show the amount, and the object goes back to the
 * pool through OnDes. Init must run before IsGolden is set or OnTrigger is called, because both
 * read the stored data item.
 */
using DG.Tweening;
using GardeVan;
using System.Collections;
using Tween;
using UnityEngine;

/// <summary>
/// 障碍物基类
/// </summary>
public class ObsBase : MonoBehaviour
{
    /// <summary>
    /// Filled on the first read of GoldenShan, which looks the component up on the renderer's
    /// object rather than on this one.
    /// </summary>
    private GolderShan goldenShan;

    private MeshRenderer meshRenderer;
    private BoxCollider collider;
    private Rigidbody rigidbody;
    private GameObject effect;

    private bool isDie = false;
    private ObsDataItem dataTemp;
    private bool isGolden = false;//是否是金障碍
    /// <summary>
    /// 是否位移
    /// </summary>
    private bool isMove = false;
    private bool isRotation = false;

    private float speed;
    private float rotateSpeed;

    /// <summary>
    /// Set in OnTrigger when this obstacle lies on the +x side of the ball; Move uses it to pick
    /// the sign of the rotation.
    /// </summary>
    private bool isLeft = false;

    [Header("障碍类型")]
    public ObsType ObsType;

    [Header("最小速度")]
    public float SpeedMin = 10;

    [Header("最大速度")]
    public float SpeedMax = 15;
    public float SpeedRotationMin = 1;
    public float SpeedRotationMax = 5;

    public GolderShan GoldenShan
    {
        get
        {
            if (goldenShan == null)
            {
                // Reads through MeshRenderer, so the first child must carry this component as
                // well.
                goldenShan = MeshRenderer.GetComponent<GolderShan>();
            }
            return goldenShan;
        }
    }
    /// <summary>
    /// 模型
    /// </summary>
    public MeshRenderer MeshRenderer
    {
        get
        {
            if (meshRenderer == null)
            {
                // Takes child 0 as the model; GetChild throws if the obstacle has no children.
                meshRenderer = this.transform.GetChild(0).GetComponent<MeshRenderer>();
            }
            return meshRenderer;
        }
    }
    public BoxCollider Collider
    {
        get
        {
            if (collider == null)
            {
                collider = this.transform.GetComponent<BoxCollider>();
            }
            return collider;
        }
    }
    public Rigidbody Rigidbody
    {
        get
        {
            if (rigidbody == null)
            {
                rigidbody = this.transform.GetComponent<Rigidbody>();
            }
            return rigidbody;
        }
    }

    public GameObject Effect
    {
        get
        {
            if (effect == null)
            {
                // Find returns null when no such child exists, and reading gameObject from it then
                // throws.
                effect = this.transform.Find("Weiqi").gameObject;
            }
            return effect;
        }
    }

    public bool IsDie
    {
        get
        {
            return isDie;
        }

        private set
        {
            isDie = value;
        }
    }

    public ObsDataItem DataTemp
    {
        get
        {
            return dataTemp;
        }
    }

    public bool IsGolden
    {
        get
        {
            return isGolden;
        }

        set
        {
            isGolden = value;

            // The material name comes from the data item, golden or normal; Init must have stored
            // that item first.
            string mat = isGolden ? DataTemp.DataTemp.GoldenMaterial : dataTemp.DataTemp.Material;
            MeshRenderer.material = ResourcesManager.Load<Material>(mat, "Prefab/Game/Obs/Materials/");

            GoldenShan.IsGolden = isGolden;
        }
    }

    /// <summary>
    /// Readies a pooled instance for reuse, so every flag a previous life could have changed is set
    /// back here.
    /// </summary>
    public void Init(ObsDataItem dataTemp)
    {
        isMove = true;
        this.dataTemp = dataTemp;
        IsDie = false;
        // Trigger mode makes hits report as triggers instead of physical collisions.
        Collider.isTrigger = true;
        Collider.enabled = true;

        // Kinematic keeps physics from pushing the obstacle; it moves only through Translate in
        // Move.
        Rigidbody.isKinematic = true;

        // The float overload of Random.Range can return either bound, so with the defaults the
        // speed falls between 10 and 15 units per second.
        speed = UnityEngine.Random.Range(SpeedMin, SpeedMax);
        Effect.SetActive(true);
        // Setting IsGolden also reloads the normal material, so an obstacle that was golden comes
        // back plain.
        IsGolden = false;
    }

    private void Update()
    {
        Move();
    }
    public void OnTrigger()
    {
        // Compares world x against the ball; an obstacle right of the ball gets positive rotation.
        if (transform.position.x > PlayerControl.Instance.BallPoint.position.x)
        {
            isLeft = true;
        }

        IsDie = true;
        isMove = false;
        // The collider is switched off so the same obstacle cannot be reported twice.
        Collider.enabled = false;
        // Despawns before the payout steps below, which still read this transform's position.
        OnDes();

        double value = dataTemp.Price;
        if (isGolden)
        {
            // Golden payout is the price times the multiplier, e.g. Price 100 with GoldenValue 3
            // shows 300.
            value = value * DataTemp.DataTemp.GoldenValue;

            SoundManager.getInstance.PlaySound(SoundName.GoldenObsBoom);
        }
        else
        {
            SoundManager.getInstance.PlaySound(SoundName.ObsBoom);
        }

        UIManager.getInstance.GetView<BattleUI>().ShowGoldAnimation(value, this.transform.position);
        PoolManager.Spawn<Transform>("FTEM_Explosion_Side01", "Prefab/Effect/", transform.position + Vector3.up * 1);
        // The label is placed at the obstacle's x and z but at a fixed height of -70, and reads
        // "+$" plus the formatted value.
        PoolManager.Spawn<ObsPriceItem>("ObsPriceItem", "Prefab/UI/Item/", new Vector3(transform.position.x, -70, transform.position.z)).Show("+$" + GameTool.GoldToString(value), isGolden);
    }

    IEnumerator YieldDespawn(float time)
    {
        yield return new WaitForSeconds(time);
        OnDes();
    }

    /// <summary>
    /// Stops movement and rotation and hands the object back to the pool; YieldDespawn calls it
    /// after a delay.
    /// </summary>
    public void OnDes()
    {
        isRotation = false;
        isMove = false;
        Collider.isTrigger = true;

        PoolManager.Despawn(this.gameObject);
    }
    private void Move()
    {
        if (isMove)
        {
            // Moves along the local forward axis at speed units per second, scaled by frame time.
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
        }
        else
        {
            if (isRotation)
            {
                // Rotation is applied only when not moving, by rotateSpeed degrees per frame
                // without frame-time scaling.
                transform.Rotate(this.transform.up, isLeft ? rotateSpeed : rotateSpeed * -1);
            }
        }
    }
}

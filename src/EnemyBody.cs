/*
 * Exposes the enemy's colliders, rigidbody and body mesh material. Pause turns the colliders off
 * and back on, and Interrupt turns them off.
 */
using UnityEngine;
using System.Linq;

public abstract class EnemyBody : Enemy
{

    public SkinnedMeshRenderer bodyMesh;

    protected EnemyInformation info;

    protected Collider[] _collider;

    protected Rigidbody _rigidbody;

    protected virtual void Awake()
    {
        info = GetComponent<EnemyInformation>();
        // All colliders on the object are gathered, and SetColliderEnable switches each one.
        _collider = GetComponents<Collider>();
        _rigidbody = GetComponent<Rigidbody>();
    }

    public override void Init()
    {
        base.Init();
    }

    public void SetColliderEnable(bool enabled)
    {
        _collider.ToList().ForEach(collider => { collider.enabled = enabled; });
    }

    public Material GetBodyMaterial()
    {
        // Because this is the shared material, setting it affects every renderer that uses it.
        return bodyMesh.sharedMaterial;
    }

    public Rigidbody GetRigidbody()
    {
        return _rigidbody;
    }

    public void SetBodyMaterial(Material material)
    {
        bodyMesh.sharedMaterial = material;
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        // A dead enemy's colliders are left as they are, so unpausing does not make a corpse
        // collide again.
        if (info.IsDied() == false) SetColliderEnable(!pause);
    }

    public override void Interrupt()
    {
        SetColliderEnable(false);
    }

    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
    }
}

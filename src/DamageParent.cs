/*
 * Base component for damage-dealing objects: Awake caches the transform through an overridable
 * hook, and derived weapons fill in the empty virtual DoDamage, ShootToTarget and setSettings.
 */
using UnityEngine;

public class DamageParent : MonoBehaviour, setSettingsInterFace
{
    public string weaponName;

    #region Interface member
    public string SettingsName
    {
        get { return weaponName; }
    }
    #endregion

    public float damage;
    protected Transform selfTransform;
    protected Vector3 target;

    public AudioClip[] audioClips;
    public AudioSourceTW audioSource;

    void Awake()
    {
        AwakeMethod();
    }

    /// <summary>
    /// Overrides should call this base so selfTransform is set before any derived code uses it.
    /// </summary>
    protected virtual void AwakeMethod()
    {
        selfTransform = transform;
    }

    public virtual void DoDamage()
    { 
    }

    public virtual void ShootToTarget( Vector3 trgt)
    {
    }

    public virtual void setSettings(string name)
    { 
    }
}

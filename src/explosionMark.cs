/*
 * Registers with ExplosionCounter, fades its material from halfway through its lifetime, and
 * destroys itself when the lifetime ends.
 */
using UnityEngine;

public class explosionMark : MonoBehaviour
{
    public Renderer rndr;
    private Material mat;
    private float speed;
    public float timeLife = 4f;

    void Start()
    {
        ExplosionCounter.instance.MarkAddExplosion(this);
        Invoke("Death", timeLife);
        InvokeRepeating("Phasing", timeLife / 2f, 0.05f);
        mat = rndr.material;
        // With timeLife 4, speed is 0.5, so each 0.05 s tick lowers alpha by 0.05. Alpha reaches
        // zero one second after fading begins.
        speed = 1f / (timeLife / 2f);
    }

    void Phasing()
    {
        mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, mat.color.a - speed * 0.1f);
    }

    void Death()
    {
        Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        ExplosionCounter.instance.MarkRemove(this);
    }
}

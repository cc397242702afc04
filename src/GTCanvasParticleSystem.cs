using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A plain particle system on a canvas: while spawning it places copies of an image that fly off with a random
/// velocity, take a color between mutateColorFrom and mutateColorTo and fade out over their lifetime. Copies are
/// reused. onFinished is called when spawning has stopped and the last particle is gone.
/// </summary>
public class GTCanvasParticleSystem : MonoBehaviour
{
    [Header("Settings")]
    [Tooltip("Seconds of spawning after StartSpawning; 0 or less spawns until StopSpawning")]
    public float duration = 0f;
    public float particlesPerSecond = 10f;
    public float particleLifetime = 1f;
    public Vector2 minVelocity = new Vector2(-20f, 40f);
    public Vector2 maxVelocity = new Vector2(20f, 80f);
    public AnimationCurve alphaCurve = AnimationCurve.Linear(0, 1, 1, 0);
    public Color mutateColorFrom = Color.white;
    public Color mutateColorTo = Color.white;

    [Header("References")]
    public Image particlePrefab;
    [Tooltip("Where the particles are placed; this object when empty")]
    public RectTransform particleParent;

    [Header("Events")]
    public SimpleEvent onFinished = new SimpleEvent();

    private class Particle
    {
        public Image image;
        public Vector2 velocity;
        public Color color;
        public float age;
    }

    private readonly List<Particle> particles = new List<Particle>();
    private readonly Stack<Image> pool = new Stack<Image>();
    private bool spawning;
    private float spawningTime;
    private float spawnBudget;

    /// <summary>
    /// Whether it is spawning or particles are still alive.
    /// </summary>
    public bool IsActive => spawning || particles.Count > 0;

    public void StartSpawning()
    {
        spawning = true;
        spawningTime = 0f;
        spawnBudget = 1f; // the first particle shows at once
    }

    /// <summary>
    /// Stops spawning; living particles fade out as usual.
    /// </summary>
    public void StopSpawning()
    {
        bool wasActive = IsActive;
        spawning = false;
        if (wasActive && !IsActive)
        {
            onFinished.Invoke();
        }
    }

    private void Update()
    {
        if (!IsActive) return;

        float deltaTime = Time.deltaTime;

        if (spawning)
        {
            spawningTime += deltaTime;
            spawnBudget += particlesPerSecond * deltaTime;
            while (spawnBudget >= 1f)
            {
                Spawn();
                spawnBudget -= 1f;
            }

            if (duration > 0f && spawningTime >= duration)
            {
                spawning = false;
            }
        }

        for (int i = particles.Count - 1; i >= 0; i--)
        {
            Particle particle = particles[i];
            particle.age += deltaTime;

            if (particle.age >= particleLifetime)
            {
                Release(particle);
                particles.RemoveAt(i);
                continue;
            }

            if (particle.image != null)
            {
                particle.image.rectTransform.anchoredPosition += particle.velocity * deltaTime;
                Color color = particle.color;
                color.a *= alphaCurve.Evaluate(particle.age / particleLifetime);
                particle.image.color = color;
            }
        }

        if (!IsActive)
        {
            onFinished.Invoke();
        }
    }

    private void Spawn()
    {
        Particle particle = new Particle();
        particle.velocity = new Vector2(Random.Range(minVelocity.x, maxVelocity.x), Random.Range(minVelocity.y, maxVelocity.y));
        particle.color = Color.Lerp(mutateColorFrom, mutateColorTo, Random.value);
        particle.age = 0f;

        if (particlePrefab != null)
        {
            Image image = pool.Count > 0 ? pool.Pop() : Instantiate(particlePrefab, particleParent != null ? particleParent : transform);
            image.gameObject.SetActive(true);
            image.rectTransform.anchoredPosition = Vector2.zero;
            image.color = particle.color;
            particle.image = image;
        }

        particles.Add(particle);
    }

    private void Release(Particle particle)
    {
        if (particle.image == null) return;

        particle.image.gameObject.SetActive(false);
        pool.Push(particle.image);
    }
}

/*
 * Keeps a clamped health count and a row of heart objects that shows it. Awake spawns one heart
 * per point of MaxHealth and sets health to StartingHealth. While visible, Update shows the first
 * Health hearts and hides the rest each frame. Damage, Heal and Reset change only the count, and
 * the hearts catch up on the next visible frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HealthController : MonoBehaviour
{
    [SerializeField]
    private HealthHeart _heartPrefab;

    public float HeartSpacing;

    public int MaxHealth;

    public int StartingHealth;

    private bool _visible;

    private HealthHeart[] _hearts;

    public int Health { get; private set; }

    public bool IsVisible
    {
        get
        {
            return _visible;
        }
    }

    private void Awake()
    {
        // Hearts are spawned once, so their number is fixed by MaxHealth at Awake time.
        _hearts = SpawnHearts();
        Health = StartingHealth;
    }

    private HealthHeart[] SpawnHearts()
    {
        return SpawnHeartsImpl().ToArray();
    }

    private IEnumerable<HealthHeart> SpawnHeartsImpl()
    {
        Vector3[] positions = GetHeartPositions();
        foreach (Vector3 position in positions)
        {
            HealthHeart heart = Instantiate(_heartPrefab, transform);
            heart.transform.localPosition = position;
            yield return heart;
        }
    }

    private Vector3[] GetHeartPositions()
    {
        return GetHeartPositionsImpl().ToArray();
    }

    private IEnumerable<Vector3> GetHeartPositionsImpl()
    {
        for (int i = 0; i < MaxHealth; i++)
        {
            // Hearts sit in a row along local x: with HeartSpacing 0.2 and MaxHealth 4 they are at
            // 0, 0.2, 0.4 and 0.6.
            yield return new Vector3(i * HeartSpacing, 0f, 0f);
        }
    }

    private void Update()
    {
        if (_visible)
        {
            for (int i = 0; i < MaxHealth; i++)
            {
                HealthHeart heart = _hearts[i];
                // With Health 3 of 5, hearts 0 to 2 are shown and 3 to 4 hidden.
                if (i < Health)
                {
                    heart.Show();
                }
                else
                {
                    heart.Hide();
                }
            }
        }
    }

    public void ShowHealth()
    {
        _visible = true;
    }

    public void HideHealth()
    {
        _visible = false;
        // Hearts are hidden here at once because Update stops touching them while invisible.
        foreach (HealthHeart heart in _hearts)
        {
            heart.Hide();
        }
    }

    public void Damage(int amount = 1)
    {
        Health -= amount;
        // Clamped so health never drops below 0, e.g. 1 minus 3 gives 0.
        if (Health < 0)
        {
            Health = 0;
        }
    }

    public void Heal()
    {
        Health++;
        if (Health >= MaxHealth)
        {
            Health = MaxHealth;
        }
    }

    private void OnDrawGizmos()
    {
        Vector3[] positions = GetHeartPositions();
        Gizmos.color = Color.red;
        foreach (Vector3 position in positions)
        {
            Gizmos.DrawWireSphere(transform.position + position, 0.01f);
        }
    }

    public void Reset()
    {
        // Refills to MaxHealth, not to StartingHealth.
        Health = MaxHealth;
    }
}

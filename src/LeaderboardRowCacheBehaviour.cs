/*
 * Keeps a pool of leaderboard row views through a PrefabCache sized by capacity and created in
 * Awake, so GetRow and ReturnRow work only after Awake. New and returned rows both pass through
 * ResetRow, which parks them inactive under this object.
 */
using UnityEngine;

public class LeaderboardRowCacheBehaviour : MonoBehaviour, CacheBehaviour<LeaderboardRowBehaviour>
{
    public int capacity;
    public GameObject prefab;
    private PrefabCache<LeaderboardRowBehaviour> cache;

    private void Awake()
    {
        cache = new PrefabCache<LeaderboardRowBehaviour>(capacity, this);
    }

    /// <summary>
    /// Implements the CacheBehaviour member that builds a fresh row from the prefab, already reset
    /// and hidden.
    /// </summary>
    public LeaderboardRowBehaviour CreateInstance()
    {
        LeaderboardRowBehaviour row = Instantiate(prefab).GetComponent<LeaderboardRowBehaviour>();
        return ResetRow(row);
    }

    public LeaderboardRowBehaviour GetRow()
    {
        return cache.GetInstance();
    }

    public void ReturnRow(LeaderboardRowBehaviour row)
    {
        cache.ReturnInstance(ResetRow(row));
    }

    protected LeaderboardRowBehaviour ResetRow(LeaderboardRowBehaviour row)
    {
        row.transform.SetParent(this.transform);
        row.transform.position = Vector3.zero;
        row.transform.localScale = Vector3.one;
        row.gameObject.SetActive(false);

        return row;
    }
}

/*
 * Shows a paged leaderboard in a scroll view, reusing row objects from a cache. Reload drops any
 * running load, returns all rows to the cache and starts LoadScores for the first page. Scrolling
 * down near the bottom calls LoadMoreScores for the next page, starting at the next rank. Pages
 * hold up to 50 rows and the list stops at 200; allLoaded blocks further loads once a short page
 * or the cap is reached. Whether the list is national and which track it shows are read from the
 * animator parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Formula;
using NordaVel.Saves;

public class LeaderboardBehaviour : MonoBehaviour {

    public Animator machine;

    public Text title;
    public Text valueTitle;

    public Button local;
    public Button global;

    public ScrollRect scrollRect;
    public GameObject rows;
    public LeaderboardRowBehaviour rowPrefab;

    public LeaderboardsListBehaviour leaderboardList;
    public NationalitiesListBehaviour nationalitiesList;
    public TracksListBehaviour tracksList;
    public LeaderboardRowCacheBehaviour cache;

    public string titlePrefix;
    public GameObject loadingAnimation;
    public LeaderboardRowBehaviour player;

    protected RectTransform rowsRectangle;
    protected RectTransform rowRectangle;

    /// <summary>
    /// Number of rows from the bottom at which the next page starts loading. At 0, loading waits
    /// for the very bottom.
    /// </summary>
    protected byte thresholdCount;

    protected bool allLoaded;
    protected LeaderboardProvider provider;

    /// <summary>
    /// Rows per page and the total cap. The byte casts of offset and count need the cap to stay
    /// below 255.
    /// </summary>
    protected byte count = 50;
    protected byte max = 200;

    /// <summary>
    /// Scroll position of the last event, starting at the top (y = 1), used to tell the scroll
    /// direction.
    /// </summary>
    protected Vector2 previousScroll = new Vector2(0,1);

    public void Awake() {
        rowsRectangle = rows.GetComponent<RectTransform>();
        rowRectangle = rowPrefab.GetComponent<RectTransform>();
    }

    public void OnEnable() {
        // The listener is added and removed with the enabled state, so it is not registered twice.
        scrollRect.onValueChanged.AddListener(OnScroll);
    }

    public void OnDisable() {
         scrollRect.onValueChanged.RemoveAllListeners();
    }

    public void OnScroll(Vector2 scroll) {
        // Normalized y runs from 1 at the top to 0 at the bottom. With 5 threshold rows of height
        // 40 in 2000 units of content, the threshold is 0.1, so a page loads once a downward
        // scroll reaches the last tenth.
        float threshold = thresholdCount * rowRectangle.rect.height / rowsRectangle.rect.size.y;
        if (thresholdCount == 0) {
            threshold += 0.001f;
        }

        bool scrollUp = previousScroll.y < scroll.y;
        bool notEnough = threshold < scroll.y;
        bool isLoading = loadingAnimation.activeInHierarchy;

        previousScroll = scroll;

        if (isLoading || allLoaded || scrollUp || notEnough) {
            return;
        }

        // Ranks are 1-based, so 50 rows on screen give offset 51.
        byte offset = (byte)(rows.transform.childCount + 1);
        StartCoroutine(LoadMoreScores(offset));
    }

    public void SetTitle(string title) {
        string prefix = this.titlePrefix.Length > 0 ? this.titlePrefix + " - " : string.Empty;
        this.title.text = prefix + title;
    }

    public void SetValueTitle(string title) {
        valueTitle.text = title;
    }

    public void Reload(LeaderboardProvider provider) {
        this.provider = provider;

        // A page of the previous leaderboard that is still loading is dropped.
        StopAllCoroutines();

        ClearLeaderboard(provider);

        StartCoroutine(LoadScores(provider));
    }

    private void ClearLeaderboard(LeaderboardProvider provider) {
        scrollRect.verticalNormalizedPosition = 1;

        // Ends only if ReturnRow takes the row out of rows, since the first child is taken each
        // time.
        while (rows.transform.childCount > 0) {
            LeaderboardRowBehaviour row = rows.transform.GetChild(0).GetComponent<LeaderboardRowBehaviour>();
            cache.ReturnRow(row);
        }

        // The player row shows the provider's empty row until new scores arrive.
        player.SetValues(provider.getEmptyPlayerRow(), nationalitiesList);
    }

    private IEnumerator LoadScores(LeaderboardProvider provider) {
        loadingAnimation.SetActive(true);

        // A national leaderboard is filtered by the player's country; otherwise countryId stays
        // null.
        bool local = machine.GetBool("IsLocalLeaderboard");
        int? countryId = null;
        if (local) {
            countryId = (int)GameSettings.settings.NationId;
        }

        // Asks for at most the room left under the cap, so with 180 rows it asks for 20.
        byte count = (byte)Mathf.Min(this.count, this.max - this.rows.transform.childCount);

        LeaderboardScores scores = provider.loadRange(1, count, countryId);

        while (scores.isLoading) {
            yield return null;
        }

        if(Time.timeScale != 0){
            //wait a moment to allow main menu to initialize profile file
            yield return new WaitForSeconds(1f);   
        }

        List<LeaderboardRow> rows = scores.getRows();

        // Content height is set to the row count so the scroll range matches the rows.
        SetScrollHeight(rows.Count);

        for (int i = 0; i < rows.Count; i++) {
            LeaderboardRowBehaviour row = cache.GetRow();
            // Even indices get the first background, so rows alternate.
            row.SetBackground(i % 2 == 0);
            row.SetValues(rows[i], nationalitiesList);
            row.transform.SetParent(this.rows.transform, false);
            row.gameObject.SetActive(true);
        }

        // A failed player request leaves no player row; the empty one from the reload stays.
        LeaderboardRow playerRow = scores.GetPlayerRow();
        if (playerRow != null) {
            player.SetValues(playerRow, nationalitiesList);
        }

        int trackId = machine.GetInteger("TrackID");

        // Only the first page of a track leaderboard, with the player's row, refreshes the stored
        // record, rank and player time; the top row holds the record.
        if (rows.Count > 0 && trackId > 0 && playerRow != null) {
            TrackData track = tracksList.getTrack(trackId);
            Statistic statistic = GameSettings.settings.getTrackStatistic(track.scene);

            TimeLeaderboardRow playerTimeRow = playerRow as TimeLeaderboardRow;
            TimeLeaderboardRow timeRow = rows[0] as TimeLeaderboardRow;

            if (playerTimeRow != null) {
                statistic.RoundTime = playerTimeRow.time.seconds;
            }

            if (!local && timeRow != null) {
                statistic.WorldRank = playerRow.placement.GetValue();
                statistic.WorldRecord  = timeRow.time.seconds;
            } else if (local && timeRow != null) {
                statistic.NationalRank = playerRow.placement.GetValue();
                statistic.NationalRecord = timeRow.time.seconds;
            }

            GameSettings.settings.save(statistic);
        }

        // A page shorter than 50 rows, or reaching 200 rows, ends paging. For example, 180 rows
        // plus 20 fetched hits the cap.
        this.allLoaded = rows.Count < this.count || this.rows.transform.childCount == this.max;

        loadingAnimation.SetActive(false);
    }

    private IEnumerator LoadMoreScores(byte offset) {
        loadingAnimation.SetActive(true);

        bool local = machine.GetBool("IsLocalLeaderboard");
        int? countryId = null;
        if (local) {
            countryId = (int)GameSettings.settings.NationId;
        }

        byte count = (byte)Mathf.Min(this.count, this.max - this.rows.transform.childCount);

        LeaderboardScores scores = provider.loadRange(offset, count, countryId);

        while (scores.isLoading) {
            yield return null;
        }

        if(Time.timeScale != 0){
            //wait a moment to allow main menu to initialize profile file
            yield return new WaitForSeconds(1f);   
        }

        List<LeaderboardRow> rows = scores.getRows();

        // offset - 1 rows were already shown, so 50 shown plus 30 new gives a height of 80 rows.
        SetScrollHeight(offset - 1 + rows.Count);

        for (int i = 0; i < rows.Count; i++) {
            LeaderboardRowBehaviour row = cache.GetRow();
            // Continues the alternation of LoadScores: rank 51 (offset 51, i 0) gets the same
            // background as rank 1.
            row.SetBackground((offset + i + 1) % 2 == 0);
            row.SetValues(rows[i], nationalitiesList);
            row.transform.SetParent(this.rows.transform, false);
            row.gameObject.SetActive(true);
        }

        this.allLoaded = rows.Count < this.count || this.rows.transform.childCount == this.max;

        loadingAnimation.SetActive(false);
    }

    private void SetScrollHeight(int rowCount) {
        float rowHeight = rowRectangle.rect.height;

        Rect rect = rowsRectangle.rect;
        rect.height = rowCount * rowHeight;

        // rect is only a copy, so the new height is applied through sizeDelta.
        rows.GetComponent<RectTransform>().sizeDelta = new Vector2(0, rect.height);
    }

    public void ShowButtonAsActive(Button button) {
        // ColorBlock is a struct, so the changed copy has to be assigned back to the button.
        ColorBlock colors = button.colors;
        colors.normalColor = Colors.color.OddRow;
        colors.highlightedColor = Colors.color.OddRow;

        button.colors = colors;
    }

    public void ShowButtonAsNotActive(Button button) {
        ColorBlock colors = button.colors;
        colors.normalColor = Colors.color.Black;
        colors.highlightedColor = Colors.color.Black;

        button.colors = colors;
    }
}

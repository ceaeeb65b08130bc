/*
 * Story mode screen that builds one chapter button for each entry in the Chapters resource,
 * focuses the layout on the saved chapter and, on request, starts a fight against that chapter's
 * opponent. While enabled it listens to FightManager's preparation events: success loads the
 * UFEPreloader scene and failure returns to the main screen. Through the static autoRunBattle
 * flag, other code can ask the next ShowChapters call to start a fight by itself, once and only if
 * energy remains.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StoryProgressScreen : BaseScreen
{
    [Header("Basic data")]
    [SerializeField]
    private ChapterButton chapterPrefab;
    [SerializeField]
    private Color lockedColor;

    [SerializeField]
    private Transform charactersContainer;
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private TextMeshProUGUI subTitle;

    [Header("Audio data")]
    [SerializeField]
    public AudioClip completedChapterClip;
    [SerializeField]
    public AudioClip uiContinue;
    [Header("Buttons to disable")]
    [SerializeField]
    public Button[] buttonsToDisable;

    /// <summary>
    /// ShowChapters resets this to false when it reads it, so one request starts at most one
    /// automatic fight.
    /// </summary>
    public static bool autoRunBattle = false;

    /// <summary>
    /// Subscriptions are undone in OnDisable, so handlers do not pile up over enable cycles.
    /// </summary>
    private void OnEnable() {
        FightManager.Instance.EnableEvents();
        FightManager.Instance.OnFightPreparationReady += OnFightReady;
        FightManager.Instance.OnFightPreparationFail += OnFightFail;
    }

    private void OnDisable() {
        FightManager.Instance.DisableEvents();
        FightManager.Instance.OnFightPreparationReady -= OnFightReady;
        FightManager.Instance.OnFightPreparationFail -= OnFightFail;
    }

    void Start() {


        ShowChapters();

        // Spanish only for the language code es; every other language gets English.
        subTitle.text = Localization.CurrentLanguage == "es" ? "CAPÍTULO" : "CHAPTER";
        subTitle.text += " - " + GameManager.Instance.PersistentData.currentStoryChapter;
    }

    /// <summary>
    /// Destroy is deferred until the end of the frame, so childCount stays fixed while the loop
    /// runs. Buttons are numbered from 0, and only the number of entries is used here, not their
    /// opponent ids.
    /// </summary>
    public void ShowChapters() {
        for (int i = 0; i < charactersContainer.childCount; i++) {
            Destroy(charactersContainer.GetChild(i).gameObject);
        }
        Chapters chapters = Resources.Load<Chapters>("Chapters");
        int chapterIndex = 0;
        foreach (int opponentCharacterId in chapters.storyChapters) {
            ChapterButton chapterButton = Instantiate(chapterPrefab, charactersContainer);
            chapterButton.ChapterNumber = chapterIndex;
            SetStars(chapterButton);
            chapterIndex++;
        }
        // Starts the selector one below the saved chapter, clamped at 0, then focuses the chapter
        // itself; for example, chapter 3 starts at 2 and focuses 3.
        charactersContainer.GetComponent<LayoutSelector>().StartSelector(GameManager.Instance.PersistentData.currentStoryChapter - 1 < 0 ? 0 : GameManager.Instance.PersistentData.currentStoryChapter - 1);
        charactersContainer.GetComponent<LayoutSelector>().SetFocusOnElementLerp(GameManager.Instance.PersistentData.currentStoryChapter);
      

        if (autoRunBattle)
        {
            autoRunBattle = false;
            if (GameManager.Instance.PersistentData.currentEnergy > 0)
            {
                StartCoroutine(AutoStartFight());
            }
        }
    }

    /// <summary>
    /// Stars depend only on difficulty: Easy gives 1, Medium 3 and any other level 5. The same
    /// value goes to FightManager as the foe level for each button.
    /// </summary>
    private void SetStars(ChapterButton chapterButton) {
        int enemyStars = 0;
        if (GameManager.Instance.dificultyLevel == DificultyLevel.Easy) {
            enemyStars = 1;
        }
        else if (GameManager.Instance.dificultyLevel == DificultyLevel.Medium) {
            enemyStars = 3;
        }
        else {
            enemyStars = 5;
        }
        for (int i = 0; i < chapterButton.starsHolder.transform.childCount; i++) {
            // The <= check activates enemyStars + 1 children when that many exist; for example,
            // Easy shows children 0 and 1.
            if(i <= enemyStars) {
                chapterButton.starsHolder.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
        Debug.Log(enemyStars);
        FightManager.Instance.SetFoeCustomLevel(enemyStars);
    }

    /// <summary>
    /// Does nothing when currentEnergy is 0 or less.
    /// </summary>
    public void StartFight() {
        if (GameManager.Instance.PersistentData.currentEnergy > 0) {
            StartCoroutine(GoFight());
        }
    }

    public void Exit() {

        ScreenManager.Instance.ShowScreen<MainScreen>();
    }

    /// <summary>
    /// Hides the screen through the animator's Shown flag and waits half a second of scaled time.
    /// It then requests a fight of the selected hero against the opponent at index
    /// currentStoryChapter, on a random stage index from 0 to the stage count minus one.
    /// </summary>
    public IEnumerator GoFight() {

        animator.SetBool("Shown", false);
        yield return new WaitForSeconds(.5f);
        Chapters chapters = Resources.Load<Chapters>("Chapters");
        int opponentCharacterId = 0;
        // If currentStoryChapter is outside the list, opponentCharacterId stays 0.
        for(int i = 0; i < chapters.storyChapters.Count; i++) {
            if(i == GameManager.Instance.PersistentData.currentStoryChapter) {
                opponentCharacterId = chapters.storyChapters[i];
                break;
            }
        }
        FightManager.Instance.RequestFight(GameManager.Instance.PersistentData.selectedHeroIdenftifier, opponentCharacterId, UnityEngine.Random.Range(0, StageManager.Instance.GetAllStages().Count));

    }

    /// <summary>
    /// Disables the listed buttons during a wait of about 2.67 real seconds, which ignores
    /// timeScale; StartFight then checks energy again.
    /// </summary>
    private IEnumerator AutoStartFight() {
        Array.ForEach(buttonsToDisable, button => { button.interactable = false; });
        yield return new WaitForSecondsRealtime(2.6666f);
        StartFight();
    }

    private void OnFightReady()
    {
        SceneManager.LoadScene("UFEPreloader");
    }

    /// <summary>
    /// The error message is not shown, and the player goes back to the main screen.
    /// </summary>
    private void OnFightFail(string errorMessage)
    {
        ScreenManager.Instance.ShowScreen<MainScreen>();
    }
}

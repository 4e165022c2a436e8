/*
 * Runs a timed elimination match between the player and seven rival holes, keeping the
 * leaderboard, crown and off-screen arrows current. Start registers the static instance the hole
 * controllers report to, and StartGame enables them, ranks them after 0.2 s and begins a 60 s
 * round. Each round's end removes whoever ranks last, then 20 s rounds follow until the player is
 * out or one hole remains. Sort rebuilds parallel score and name arrays after every point, so
 * elimination and the final board read the latest ranking; GameOver stops play and reveals the end
 * panels in timed steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private Camera mainCamera;

    public GameObject gameplayPanel;
    public GameObject gameoverPanel;
    public GameObject mainPanel;
    public GameObject pausePanel;

    public GameObject homeButton;
    public GameObject replayButton;

    /// <summary>
    /// Parallel to dirImages: entry i is the rival whose arrow is dirImages[i], and Update needs at
    /// least as many entries as dirImages.
    /// </summary>
    public Transform[] enemyTransforms;

    public Material playerMaterial;

    public PlayerController player;
    public EnemyController enemy1;
    public EnemyController enemy2;
    public EnemyController enemy3;
    public EnemyController enemy4;
    public EnemyController enemy5;
    public EnemyController enemy6;
    public EnemyController enemy7;


    public carSpawn sp;
    public carSpawn1 sp1;
    public carSpawn2 sp2;
    public carSpawn[] humanSpawns;

    public Text[] scoreText;
    public Text[] finalScoreTexts;
    public Text timerText;
    public Text statusText;
    public Text finalScoreText;
    public Text eliminatedText;
    public InputField inputField;
    WaitForSeconds wait;
    private bool isGameOver;
    private bool isGameStarted = false;

    /// <summary>
    /// Count of holes still in the match; after each decrement it is also the index in namesList of
    /// the one eliminated.
    /// </summary>
    int noOfPlayer = 0;


    int timer = 0;
    /// <summary>
    /// Parallel arrays filled by Sort, index 0 being first place; Sort writes eight slots into
    /// each.
    /// </summary>
    public int[] scoreList;
    public string[] namesList;
    public string[] enemyNames;
    string spaceString = " ";
    string hyphenString = " - ";
    public static GameManager instance;

    private GameObject currentCrown;

    public RectTransform[] dirImages;
    Vector3 upRotation = new Vector3(0, 0, 90);
    Vector3 downRotation = new Vector3(0, 0, 270);
    Vector3 leftRotation = new Vector3(0, 0, 180);
    Vector3 rightRotation = new Vector3(0, 0, 0);
    void Start()
    {
        instance = this;
        wait = new WaitForSeconds(1);
        // Pause sets the time scale to 0 and it persists across scene loads, so it is restored to
        // 1 here.
        Time.timeScale = 1;
        isGameOver = false;
        isGameStarted = false;


        mainCamera = Camera.main;

        inputField.text = PlayerPrefs.GetString("PlayerName", "Guest123");

        // Replay sets this flag before reloading; clearing it first means only that one reload
        // skips the main panel.
        if (PlayerPrefs.GetInt("PlayAgain",0)==1)
        {
            PlayerPrefs.SetInt("PlayAgain", 0);
            StartGame();
        }
    }

    void AssignName()
    {
    }

    public void ChangePlayerName()
    {
        // An emptied field is refilled with the saved name rather than saving an empty one.
        if (inputField.text == string.Empty)
        {
            inputField.text = PlayerPrefs.GetString("PlayerName");
        }
        else
        {
            PlayerPrefs.SetString("PlayerName", inputField.text);
        }
    }

    public void ChangePlayerColor(Image img)
    {
        playerMaterial.color = img.color;
    }

    public void StartGame()
    {
        player.enabled = true;
        enemy1.enabled = true;
        enemy2.enabled = true;
        enemy3.enabled = true;
        enemy4.enabled = true;
        enemy5.enabled = true;
        enemy6.enabled = true;
        enemy7.enabled = true;
        gameplayPanel.SetActive(true);
        mainPanel.SetActive(false);
        isGameStarted = true;
        // Eight holes: the player plus enemy1 to enemy7, matching the eight slots Sort fills.
        noOfPlayer = 8;
        Monotization.LoadAds();

        // The first ranking runs 0.2 s later, once the player's Start has loaded its name into
        // nameText; with every score 0 no swap happens, so the player ranks first and gets the
        // crown.
        Invoke("Sort", 0.2f);
        StartCoroutine(TimerCoroutine(60));
    }


    IEnumerator TimerCoroutine(int time)
    {
        // The field keeps the round length while the loop's local timer of the same name counts
        // down the shown seconds.
        this.timer = time;
        for (int timer = time; timer > 0; timer--)
        {
            timerText.text = timer.ToString();
            yield return wait;
        }

        // With eight holes this is index 7, last place in the latest Sort; each later round reads
        // one index lower.
        noOfPlayer--;
        // Matching is by displayed name, so names must differ; with duplicates the first matching
        // branch wins.
        if(namesList[noOfPlayer] == player.nameText.text)
        {
            player.enabled = false;
            eliminatedText.text = player.nameText.text + " Eliminated";
            eliminatedText.gameObject.SetActive(true);
            // Passes the final rank: eliminated at index 7 means place 8.
            GameOver(noOfPlayer + 1);
            
        }
        else if (namesList[noOfPlayer] == enemy1.nameText.text)
        {

            enemy1.enabled = false;
            enemy1.gameObject.SetActive(false);
            eliminatedText.text = enemy1.nameText.text + " Eliminated";
            eliminatedText.gameObject.SetActive(true);
            dirImages[0].gameObject.SetActive(false);
        }
        else if (namesList[noOfPlayer] == enemy2.nameText.text)
        {
            enemy2.enabled = false;
            enemy2.gameObject.SetActive(false);
            eliminatedText.text = enemy2.nameText.text + " Eliminated";
            eliminatedText.gameObject.SetActive(true);
            dirImages[1].gameObject.SetActive(false);

        }
        else if (namesList[noOfPlayer] == enemy3.nameText.text)
        {
            enemy3.enabled = false;
            enemy3.gameObject.SetActive(false);
            eliminatedText.text = enemy3.nameText.text + " Eliminated";
            eliminatedText.gameObject.SetActive(true);
            dirImages[2].gameObject.SetActive(false);
        }
        else if (namesList[noOfPlayer] == enemy4.nameText.text)
        {
            enemy4.enabled = false;
            enemy4.gameObject.SetActive(false);
            eliminatedText.text = enemy4.nameText.text + " Eliminated";
            eliminatedText.gameObject.SetActive(true);
            dirImages[3].gameObject.SetActive(false);
        }
        else if (namesList[noOfPlayer] == enemy5.nameText.text)
        {
            enemy5.enabled = false;
            enemy5.gameObject.SetActive(false);
            eliminatedText.text = enemy5.nameText.text + " Eliminated";
            eliminatedText.gameObject.SetActive(true);
            dirImages[4].gameObject.SetActive(false);
        }
        else if (namesList[noOfPlayer] == enemy6.nameText.text)
        {
            enemy6.enabled = false;
            enemy6.gameObject.SetActive(false);
            eliminatedText.text = enemy6.nameText.text + " Eliminated";
            eliminatedText.gameObject.SetActive(true);
            dirImages[5].gameObject.SetActive(false);
        }
        else if (namesList[noOfPlayer] == enemy7.nameText.text)
        {
            enemy7.enabled = false;
            enemy7.gameObject.SetActive(false);
            eliminatedText.text = enemy7.nameText.text + " Eliminated";
            eliminatedText.gameObject.SetActive(true);
            dirImages[6].gameObject.SetActive(false);
        }

        // If the player went out second to last, GameOver(2) has already run and this call returns
        // at its guard, so the status stays Gameover.
        if (noOfPlayer ==1)
        {
            GameOver(1);
        }

        // The elimination message stays up for two 1 s waits before it hides and the next round
        // starts.
        yield return wait;
        yield return wait;
        eliminatedText.gameObject.SetActive(false);
        if (!isGameOver)
        {
            StartCoroutine(TimerCoroutine(20));
        }
        
        
    }


    public void ScoreAdded()
    {
        Sort();
    }

    /// <summary>
    /// Rebuilds both arrays from live scores, then selection-sorts by score from high to low, rivals
    /// already out last, swapping names in step with scores. Both arrays need 8 slots.
    /// </summary>
    void Sort()
    {
        scoreList[0] = player.score;
        scoreList[1] = enemy1.score;
        scoreList[2] = enemy2.score;
        scoreList[3] = enemy3.score;
        scoreList[4] = enemy4.score;
        scoreList[5] = enemy5.score;
        scoreList[6] = enemy6.score;
        scoreList[7] = enemy7.score;
        namesList[0] = player.nameText.text;
        namesList[1] = enemy1.nameText.text;
        namesList[2] = enemy2.nameText.text;
        namesList[3] = enemy3.nameText.text;
        namesList[4] = enemy4.nameText.text;
        namesList[5] = enemy5.nameText.text;
        namesList[6] = enemy6.nameText.text;
        namesList[7] = enemy7.nameText.text;

        for (int i = 0; i < scoreList.Length - 1; i++)
        {
            int maxIndex = i;
            for (int j = i + 1; j < scoreList.Length; j++)
            {
                bool jOut = IsOut(namesList[j]);
                bool maxOut = IsOut(namesList[maxIndex]);
                // If both or neither are out, the higher score wins and ties keep the current
                // candidate; otherwise j wins only when the current best is out.
                if (jOut == maxOut ? scoreList[j] > scoreList[maxIndex] : maxOut)
                {
                    maxIndex = j;
                }

            }
            // Names are swapped with scores so index i in both arrays stays the same hole.
            int temp = scoreList[maxIndex];
            scoreList[maxIndex] = scoreList[i];
            scoreList[i] = temp;
            string tempName = namesList[maxIndex];
            namesList[maxIndex] = namesList[i];
            namesList[i] = tempName;

        }

        // Every row goes back to black first, so only the player's current row ends up white.
        for (int i = 0; i < scoreText.Length; i++)
        {
            scoreText[i].color = Color.black;
        }

        bool isPlayerInTopThree = false;

        // Rows 0 to 2 always show the top three. If the player is among them, slot 3 shows fourth
        // place; otherwise the scan runs on to the player's name and writes that rank into slot 3,
        // e.g. a player ranked 6 shows there as 6. Needs at least four score rows.
        for (int i = 0; i < scoreList.Length; i++)
        {

            if (i < 3)
            {
                scoreText[i].text = i + 1 + hyphenString + namesList[i] + "  " + scoreList[i];
                if (namesList[i] == player.nameText.text)
                {
                    scoreText[i].color = Color.white;
                    isPlayerInTopThree = true;
                }
            }
            else
            {
                if (!isPlayerInTopThree)
                {
                    if (namesList[i] == player.nameText.text)
                    {
                        scoreText[3].text = i + 1 + hyphenString + namesList[i] + spaceString + scoreList[i];
                        scoreText[3].color = Color.white;
                        break;
                    }
                }
                else
                {
                    scoreText[i].text = i + 1 + hyphenString + namesList[i] + "  " + scoreList[i];
                    break;
                }

            }

        }

        SetCrown();

    }

    /// <summary>
    /// A rival knocked out in an earlier round keeps its score on the board but ranks below every
    /// hole still playing, so last place always falls to one of those.
    /// </summary>
    bool IsOut(string name)
    {
        foreach (EnemyController enemy in new[] { enemy1, enemy2, enemy3, enemy4, enemy5, enemy6, enemy7 })
        {
            if (enemy.nameText.text == name)
            {
                return !enemy.gameObject.activeSelf;
            }
        }
        // Names not found, including the player's, count as still playing.
        return false;
    }

    void SetCrown()
    {
        // The previous crown is hidden even when the leader is unchanged, then shown again below.
        if (currentCrown != null)
        {
            currentCrown.SetActive(false);
        }

        if (namesList[0] == player.nameText.text)
        {
            player.crown.SetActive(true);
            currentCrown = player.crown;
        }
        else if (namesList[0] == enemy1.nameText.text)
        {
            enemy1.crown.SetActive(true);
            currentCrown = enemy1.crown;
        }
        else if (namesList[0] == enemy2.nameText.text)
        {
            enemy2.crown.SetActive(true);
            currentCrown = enemy2.crown;
        }
        else if (namesList[0] == enemy3.nameText.text)
        {
            enemy3.crown.SetActive(true);
            currentCrown = enemy3.crown;
        }
        else if (namesList[0] == enemy4.nameText.text)
        {
            enemy4.crown.SetActive(true);
            currentCrown = enemy4.crown;
        }
        else if (namesList[0] == enemy5.nameText.text)
        {
            enemy5.crown.SetActive(true);
            currentCrown = enemy5.crown;
        }
        else if (namesList[0] == enemy6.nameText.text)
        {
            enemy6.crown.SetActive(true);
            currentCrown = enemy6.crown;
        }
        else if (namesList[0] == enemy7.nameText.text)
        {
            enemy7.crown.SetActive(true);
            currentCrown = enemy7.crown;
        }
    }

    private void Update()
    {
        if (!isGameStarted)
        {
            return;
        }
        for (int i = 0; i < dirImages.Length; i++)
        {
            // Eliminated rivals are inactive, so their arrows stay hidden and are no longer
            // updated.
            if(enemyTransforms[i].gameObject.activeInHierarchy)
            SetDirectionImages(dirImages[i], enemyTransforms[i]);
        }
    }
    void SetDirectionImages(RectTransform targetImage,Transform targetTransform)
    {
        Vector3 targetPos = mainCamera.WorldToViewportPoint(targetTransform.position);

        // Viewport x and y both between 0 and 1 mean the rival is on screen and needs no arrow.
        if (targetPos.x > 0 && targetPos.x < 1 && targetPos.y > 0 && targetPos.y < 1)
        {
            targetImage.gameObject.SetActive(false);
        }
        else
        {
            targetImage.gameObject.SetActive(true);
            // x is checked before y, so a rival off a corner, say x 1.3 and y -0.2, gets the right
            // arrow.
            if (targetPos.x > 1)
            {
                targetImage.eulerAngles = rightRotation;
            }
            else if (targetPos.x < 0)
            {
                targetImage.eulerAngles = leftRotation;
            }
            else if (targetPos.y > 1)
            {
                targetImage.eulerAngles = upRotation;
            }
            else if (targetPos.y < 0)
            {
                targetImage.eulerAngles = downRotation;
            }
            // Clamping keeps the arrow just inside the screen: x 1.4, y 0.5 becomes 0.98, 0.5,
            // which ViewportToScreenPoint turns into a point near the right edge at mid height.
            targetPos.x = Mathf.Clamp(targetPos.x,0.02f,0.98f);
            targetPos.y = Mathf.Clamp(targetPos.y, 0.02f, 0.98f);
            Vector3 targetScreenPos = mainCamera.ViewportToScreenPoint(targetPos);
            targetImage.position = targetScreenPos;
        }
    }



    private void GameOver(int pos)
    {
        // The guard makes the end screen run once even when TimerCoroutine calls this twice in one
        // round.
        if (isGameOver) { return; }
        isGameOver = true;
        player.enabled = false;
        enemy1.enabled = false;
        enemy2.enabled = false;
        enemy3.enabled = false;
        enemy4.enabled = false;
        enemy5.enabled = false;
        enemy6.enabled = false;
        enemy7.enabled = false;

        // Needs eight final rows; the player's row alone is set black.
        for (int i = 0; i < scoreList.Length; i++)
        {
            finalScoreTexts[i].text = i + 1 + hyphenString + namesList[i] + "  " + scoreList[i];
            if (namesList[i] == player.nameText.text)
            {
                finalScoreTexts[i].color = Color.black;
            }
        }

        if (pos == 1)
        {
            statusText.text = "Winner";
        }
        else
        {
            statusText.text = "Gameover";
        }


        StartCoroutine(GameOverCoroutine());
    }

    IEnumerator GameOverCoroutine()
    {
        gameplayPanel.SetActive(false);
        // WaitForSeconds follows scaled time; the time scale stays 1 here, since play is stopped
        // by disabling the controllers.
        yield return new WaitForSeconds(2);
        gameoverPanel.SetActive(true);
        yield return new WaitForSeconds(2);
        Monotization.ShowAds();
        yield return new WaitForSeconds(2);
        homeButton.SetActive(true);
        replayButton.SetActive(true);

    }

    public void Pause()
    {
        // A zero time scale stalls the round timer, Invoke calls and physics until Resume restores
        // it.
        Time.timeScale = 0;
        pausePanel.SetActive(true);
        gameplayPanel.SetActive(false);
        Monotization.ShowAds();
    }

    public void Resume()
    {
        Time.timeScale = 1;
        pausePanel.SetActive(false);
        gameplayPanel.SetActive(true);
        Monotization.LoadAds();
    }

    public void Home()
    {
        // Reloading the active scene returns to the main panel because PlayAgain is not set.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Replay()
    {
        PlayerPrefs.SetInt("PlayAgain", 1);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
